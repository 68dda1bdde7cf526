/*
 * Pages through the signed-in member's orders, ten at a time. Every order fetched goes into a
 * private list, and Orders shows only those matching the current search. Loading starts in the
 * constructor and continues through LoadMoreOrdersCommand until a page comes back short. Searching
 * rebuilds Orders from the loaded orders; sorting reorders whatever Orders currently shows.
 * Selecting an order exposes it and enables the header.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CyvaLio.Localization.Resources;
using CyvaLio.Models.Orders;
using Xamarin.Forms;

namespace CyvaLio.ViewModels.Orders
{
    /// <summary>
    /// The signed-in member's orders, newest first, a page at a time, with a search by order
    /// number, sorting, and the detail of the order tapped.
    /// </summary>
    class OrdersViewModel : ViewModelBase
    {
        const int PageSize = 10;

        /// <summary>
        /// Every order fetched so far, in load order, regardless of the search; Orders is the
        /// filtered view of it.
        /// </summary>
        readonly List<Order> _loaded = new List<Order>();
        /// <summary>
        /// The last page fetched, 0 before the first, so the next request asks for page _page + 1.
        /// </summary>
        int _page;
        bool _hasMore = true;
        bool _isHeaderEnabled;
        bool _isSearching;
        string _searchText;
        Order _orderSelected;
        ObservableCollection<Order> _orders = new ObservableCollection<Order>();

        public OrdersViewModel(Page context) : base(context)
        {
            LoadMoreOrdersCommand = new Command(async () => await LoadMore());
            OrderSelectedCommand = new Command(param => OnOrderSelected(param));
            FilterCommand = new Command(() => OnFilter());
            OpenSearchCommand = new Command(() => IsSearching = true);
            SearchCommand = new Command(param => OnSearched(param as string));
            SearchTextChangedCommand = new Command(param => OnSearchTextChanged(param as string));
            // Leaving the search box keeps search mode on only while text remains.
            SearchUnfocusedCommand = new Command(() => IsSearching = !string.IsNullOrEmpty(_searchText));

            // Not awaited, so the first page arrives after the constructor returns.
            LoadMoreOrdersCommand.Execute(null);
        }

        public ObservableCollection<Order> Orders
        {
            get => _orders;
            set
            {
                _orders = value;
                OnPropertyChanged(nameof(Orders));
            }
        }

        public Order OrderSelected
        {
            get => _orderSelected;
            set
            {
                _orderSelected = value;
                OnPropertyChanged(nameof(OrderSelected));
            }
        }

        public bool IsHeaderEnabled
        {
            get => _isHeaderEnabled;
            set
            {
                _isHeaderEnabled = value;
                OnPropertyChanged(nameof(IsHeaderEnabled));
            }
        }

        public bool IsSearching
        {
            get => _isSearching;
            set
            {
                _isSearching = value;
                OnPropertyChanged(nameof(IsSearching));
            }
        }

        public Command LoadMoreOrdersCommand { get; }
        public Command OrderSelectedCommand { get; }
        public Command FilterCommand { get; }
        public Command OpenSearchCommand { get; }
        public Command SearchCommand { get; }
        public Command SearchTextChangedCommand { get; }
        public Command SearchUnfocusedCommand { get; }

        /// <summary>
        /// Fetches the next page, unless one is on its way or the last one came back short. While
        /// a search is on, the new orders join the list only when they match it.
        /// </summary>
        async System.Threading.Tasks.Task LoadMore()
        {
            // The busy guard also stops a second load from starting while one is in flight, so no
            // page is requested twice at once.
            if (IsBusy || !_hasMore)
            {
                return;
            }
            IsBusy = true;
            try
            {
                var replies = await App.MobileApi.CustomerService.GetOrders(_page + 1, PageSize);
                // Advanced only after the call succeeds, so a failed page is requested again on
                // the next load.
                _page++;
                // A full page means more may follow. With 23 orders the pages hold 10, 10 and 3,
                // and the third page stops loading. With exactly 20, a third, empty request is
                // needed to stop.
                _hasMore = replies.Length == PageSize;
                foreach (var order in replies.Select(r => new Order(r)))
                {
                    _loaded.Add(order);
                    if (Matches(order))
                    {
                        Orders.Add(order);
                    }
                }
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }
            IsBusy = false;
        }

        /// <summary>
        /// Matches on a substring of the order number, with the search text trimmed: "12" matches
        /// orders 1234 and 5120. Empty or null text matches everything.
        /// </summary>
        bool Matches(Order order) => string.IsNullOrEmpty(_searchText) || order.OrderID.ToString().Contains(_searchText.Trim());

        void OnOrderSelected(object param)
        {
            if (param is Order order)
            {
                OrderSelected = order;
                IsHeaderEnabled = true;
            }
        }

        void OnSearched(string text)
        {
            _searchText = text;
            // Rebuilt from all loaded orders in load order, so any sort chosen earlier is lost.
            Orders = new ObservableCollection<Order>(_loaded.Where(Matches));
        }

        /// <summary>
        /// Clearing the text shows every order loaded again.
        /// </summary>
        void OnSearchTextChanged(string text)
        {
            // Non-empty text is stored, and pages loaded from now on are filtered by it; the shown
            // list changes only when the search is submitted or cleared.
            _searchText = text;
            if (string.IsNullOrEmpty(text))
            {
                Orders = new ObservableCollection<Order>(_loaded);
            }
        }

        async void OnFilter()
        {
            string dateAsc = $"{Labels.FilterDate} \u2191", dateDesc = $"{Labels.FilterDate} \u2193";
            string totalAsc = $"{Labels.OrderTotal} \u2191", totalDesc = $"{Labels.OrderTotal} \u2193";
            var answer = await Alert.DisplayActionSheet(Labels.FilterTitle, Labels.Cancel, null, dateAsc, dateDesc, totalAsc, totalDesc);

            // Sorts only the orders shown, and pages loaded later are appended after them without
            // sorting. Cancel or any other answer leaves the list unchanged.
            IEnumerable<Order> sorted =
                answer == dateAsc ? Orders.OrderBy(o => o.OrderDate)
                : answer == dateDesc ? Orders.OrderByDescending(o => o.OrderDate)
                : answer == totalAsc ? Orders.OrderBy(o => o.Total)
                : answer == totalDesc ? Orders.OrderByDescending(o => o.Total)
                : null;
            if (sorted != null)
            {
                Orders = new ObservableCollection<Order>(sorted.ToList());
            }
        }
    }
}
