/*
 * Keeps every auto order fetched so far in _loaded and the raw replies by ID in _replies.
 * AutoOrders holds what the list shows: the loaded rows that match the search text, in load order
 * or in the chosen sort order. The constructor starts the first page, and each later page is
 * appended, with matching rows going straight into the shown list. Searching rebuilds the list
 * from _loaded, sorting reorders only the shown rows, and tapping a row builds the detail from its
 * stored reply. IsBusy also acts as the guard that keeps page loads from overlapping, and it
 * blocks them while a detail is being built.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CyvaLio.Localization.Resources;
using CyvaLio.Models.AutoOrders;
using Solnenia_MobileApiModels.ResponseModels;
using Xamarin.Forms;

namespace CyvaLio.ViewModels.AutoOrders
{
    /// <summary>
    /// The signed-in member's auto orders, a page at a time, with a search by number, sorting,
    /// and the detail of the one tapped with its payment method.
    /// </summary>
    class AutoOrdersViewModel : ViewModelBase
    {
        /// <summary>
        /// Sent as the page size and compared with the reply's length. For example, 10 rows back
        /// means another page may exist, and 7 means none.
        /// </summary>
        const int PageSize = 10;

        /// <summary>
        /// Holds every fetched row in arrival order, whatever the search, and is the source when
        /// the search changes.
        /// </summary>
        readonly List<AutoOrderResponse> _loaded = new List<AutoOrderResponse>();
        /// <summary>
        /// Keyed by AutoOrderID, so an ID seen again on a later page replaces the earlier reply,
        /// while _loaded holds both rows.
        /// </summary>
        readonly Dictionary<int, AutoOrderReply> _replies = new Dictionary<int, AutoOrderReply>();
        /// <summary>
        /// The last page fetched. It is 0 before any load, so the first request asks for page 1.
        /// </summary>
        int _page;
        /// <summary>
        /// Starts true so that the first load runs. Once it turns false, no further page is
        /// requested for the life of the view model.
        /// </summary>
        bool _hasMore = true;
        bool _isHeaderEnabled;
        bool _isSearching;
        string _searchText;
        AutoOrder _autoOrderSelected;
        ObservableCollection<AutoOrderResponse> _autoOrders = new ObservableCollection<AutoOrderResponse>();

        public AutoOrdersViewModel(Page context) : base(context)
        {
            LoadMoreAutoOrdersCommand = new Command(async () => await LoadMore());
            AutoOrderSelectedCommand = new Command(param => OnAutoOrderSelected(param));
            FilterCommand = new Command(() => OnFilter());
            OpenSearchCommand = new Command(() => IsSearching = true);
            SearchCommand = new Command(param => OnSearched(param as string));
            SearchTextChangedCommand = new Command(param => OnSearchTextChanged(param as string));
            SearchUnfocusedCommand = new Command(() => IsSearching = !string.IsNullOrEmpty(_searchText));

            // The command's async lambda is not awaited, so the constructor returns before any row
            // arrives.
            LoadMoreAutoOrdersCommand.Execute(null);
        }

        public ObservableCollection<AutoOrderResponse> AutoOrders
        {
            get => _autoOrders;
            set
            {
                _autoOrders = value;
                OnPropertyChanged(nameof(AutoOrders));
            }
        }

        public AutoOrder AutoOrderSelected
        {
            get => _autoOrderSelected;
            set
            {
                _autoOrderSelected = value;
                OnPropertyChanged(nameof(AutoOrderSelected));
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

        public Command LoadMoreAutoOrdersCommand { get; }
        public Command AutoOrderSelectedCommand { get; }
        public Command FilterCommand { get; }
        public Command OpenSearchCommand { get; }
        public Command SearchCommand { get; }
        public Command SearchTextChangedCommand { get; }
        public Command SearchUnfocusedCommand { get; }

        /// <summary>
        /// Fetches the next page, unless one is on its way or the last one came back short.
        /// </summary>
        async System.Threading.Tasks.Task LoadMore()
        {
            if (IsBusy || !_hasMore)
            {
                return;
            }
            IsBusy = true;
            try
            {
                // _page advances only after a reply arrives, so a failed request is retried on the
                // same page the next time.
                var replies = await App.MobileApi.CustomerService.GetAutoOrders(_page + 1, PageSize);
                _page++;
                _hasMore = replies.Length == PageSize;
                foreach (var reply in replies)
                {
                    _replies[reply.AutoOrderID] = reply;
                    // The row keeps only the list fields; the full reply stays in _replies for the
                    // detail.
                    var row = new AutoOrderResponse
                    {
                        AutoOrderID = reply.AutoOrderID,
                        NextRunDate = reply.NextRunDate,
                        Total = reply.Total,
                        CurrencyCode = reply.CurrencyCode,
                        AutoOrderStatusID = reply.AutoOrderStatusID,
                        Items = reply.Details.ToList()
                    };
                    _loaded.Add(row);
                    // During a search, new rows still go into _loaded but are shown only if they
                    // match. They are appended after the shown rows, whatever sort was chosen.
                    if (Matches(row))
                    {
                        AutoOrders.Add(row);
                    }
                }
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }
            // Also reached after an error, so a later LoadMore is not blocked.
            IsBusy = false;
        }

        /// <summary>
        /// Matches a substring of the ID's decimal text: a search for "12" matches 12, 120 and
        /// 3124. A search of spaces alone trims to "", which every ID contains.
        /// </summary>
        bool Matches(AutoOrderResponse row) => string.IsNullOrEmpty(_searchText) || row.AutoOrderID.ToString().Contains(_searchText.Trim());

        async void OnAutoOrderSelected(object param)
        {
            // Taps whose parameter is not a row are ignored.
            if (!(param is AutoOrderResponse row))
            {
                return;
            }
            IsBusy = true;
            try
            {
                var autoOrder = new AutoOrder();
                // Every row was created right after its reply was stored, so the lookup finds it.
                // The detail is built from the full reply, not from the row.
                await autoOrder.FromAutoOrderReply(_replies[row.AutoOrderID]);
                AutoOrderSelected = autoOrder;
                // The header is switched on only after a successful build and is not switched off
                // anywhere in this class.
                IsHeaderEnabled = true;
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }
            IsBusy = false;
        }

        void OnSearched(string text)
        {
            _searchText = text;
            // Filters all loaded rows, not only the shown ones, so any sort chosen earlier is
            // dropped.
            AutoOrders = new ObservableCollection<AutoOrderResponse>(_loaded.Where(Matches));
        }

        void OnSearchTextChanged(string text)
        {
            _searchText = text;
            // Clearing the text restores every loaded row in load order. Other edits only record
            // the text until the search is submitted, though later pages already filter with it.
            if (string.IsNullOrEmpty(text))
            {
                AutoOrders = new ObservableCollection<AutoOrderResponse>(_loaded);
            }
        }

        async void OnFilter()
        {
            // The labels also serve as the keys compared with the answer below, so if two were
            // equal, the first matching branch would win.
            string dateAsc = $"{Labels.FilterDate} \u2191", dateDesc = $"{Labels.FilterDate} \u2193";
            string totalAsc = $"{Labels.OrderTotal} \u2191", totalDesc = $"{Labels.OrderTotal} \u2193";
            var answer = await Alert.DisplayActionSheet(Labels.FilterTitle, Labels.Cancel, null, dateAsc, dateDesc, totalAsc, totalDesc);

            // Cancel, dismissal or any other answer gives null and leaves the list as it is.
            // OrderBy is stable, so rows with equal dates or totals keep their current relative
            // order.
            IEnumerable<AutoOrderResponse> sorted =
                answer == dateAsc ? AutoOrders.OrderBy(o => o.NextRunDate)
                : answer == dateDesc ? AutoOrders.OrderByDescending(o => o.NextRunDate)
                : answer == totalAsc ? AutoOrders.OrderBy(o => o.Total)
                : answer == totalDesc ? AutoOrders.OrderByDescending(o => o.Total)
                : null;
            if (sorted != null)
            {
                // Replaces the shown collection, so rows loaded later are appended after the
                // sorted ones rather than sorted in.
                AutoOrders = new ObservableCollection<AutoOrderResponse>(sorted.ToList());
            }
        }
    }
}
