/*
 * Loads and shows a filterable list of downline customers with upcoming rank promotions, and sends
 * taps to a profile or a quick report. The constructor wires the commands and starts the first
 * load. GetDownlineScores calls the ranks service with the current period, titles and level
 * filters and appends the mapped CustomerRankScore items to ComingUp. One StepUpsFilterControl
 * lives as long as the view model and is shown in a fresh popup on each filter request. When it
 * reports a choice, OnFiltersChosen stores the new filter values, closes that popup, clears the
 * list and reloads, since every load reads those shared filter fields.
 */
using Solnenia_MobileApiModels.RequestModels;
using Solnenia_MobileApiModels.Shared;
using CyvaLio.Controls;
using CyvaLio.Databases;
using CyvaLio.Extensions;
using CyvaLio.Models;
using CyvaLio.Services.AppServices;
using CyvaLio.Settings;
using CyvaLio.Utilities;
using CyvaLio.ViewModels.Common;
using CyvaLio.ViewModels.Profile;
using CyvaLio.ViewModels.QuickReport.Simple;
using CyvaLio.Views.BusinessBuild.Controls;
using CyvaLio.Views.Common;
using CyvaLio.Views.Profile;
using CyvaLio.Views.QuickReport;
using CyvaLio.Views.UpcomingPromotions;
using CyvaLio.Views.UpcomingPromotions.Controls;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CyvaLio.ViewModels.UpcomingPromotions
{
    class UpcomingPromotionsViewModel : ViewModelBase
    {
        #region Controls

        public Command SelectedCustomerCommand { get; set; }
        public Command GoToReportCommand { get; set; }
        public Command LoadMoreUPCommand { get; set; }
        public Command FilterCommand { get; set; }

        #endregion

        #region Binding Properties

        private ObservableCollection<CustomerRankScore> _comingUp;

        /// <summary>
        /// Bound list of rows. Replacing the whole collection raises a change notification, while
        /// GetDownlineScores and OnFiltersChosen change the existing instance, whose own collection
        /// events update the view.
        /// </summary>
        public ObservableCollection<CustomerRankScore> ComingUp
        {
            get
            {
                return _comingUp;
            }
            set
            {
                _comingUp = value;
                OnPropertyChanged("ComingUp");
            }
        }

        #endregion

        #region Local Properties
        private readonly int _rows = 20;
        private int _page;

        /// <summary>
        /// Filter values passed to every service call; they start at Next and the type defaults,
        /// and only OnFiltersChosen changes them.
        /// </summary>
        private PeriodTime _periodTime = PeriodTime.Next;
        private TitlesView _titlesView;
        private LevelType _level;
        /// <summary>
        /// Created once in the constructor, and the same control instance is placed in each new
        /// popup that OnFilter builds.
        /// </summary>
        private StepUpsFilterControl _filtersFrame;
        /// <summary>
        /// Holds the most recently pushed popup so OnFiltersChosen can remove that exact page.
        /// </summary>
        private PopupPage _filterContainer;
        #endregion

        #region Constructors

        public UpcomingPromotionsViewModel(Page context) : base(context)
        {
            ComingUp = new ObservableCollection<CustomerRankScore>();

            SelectedCustomerCommand = new Command((param) =>
            {
                OnSelectedCustomer(param);
            });

            LoadMoreUPCommand = new Command(() =>
            {
                OnLoadMoreUpcomingPromotions();
            });

            FilterCommand = new Command(() =>
            {
                OnFilter();
            });

            GoToReportCommand = new Command(() =>
            {
                OnGoToReport();
            });

            // The parameter of FilterAppliedCommand is cast to StepUpFilterWrapper, so the control
            // must pass that type or the cast throws.
            _filtersFrame = new StepUpsFilterControl()
            {
                FilterAppliedCommand = new Command((param) =>
                {
                    OnFiltersChosen((StepUpFilterWrapper)param);
                })
            };

            // Not awaited: the constructor returns at once and the list fills when the service
            // answers, with IsBusy true meanwhile.
            GetDownlineScores();
        }

        #endregion

        #region User Interaction Methods

        /// <summary>
        /// Any parameter that is not a CustomerRankScore, null included, leads to no navigation.
        /// </summary>
        async void OnSelectedCustomer(object sender)
        {
            var selectedCustomer = sender as CustomerRankScore;
            if (selectedCustomer == null) return;

            await Navigation.PushAsync(new ProfileView(selectedCustomer.CustomerID));
        }

        async Task GetDownlineScores()
        {
            IsBusy = true;
            try
            {
                var result = await App.MobileApi.RanksService.GetNewStepUps(
                    App.Identity.CustomerID,
                    CyvaLio.Settings.Lookups.PeriodTypes.GetMarketPeriodType(App.Identity.Country),
                    App.Identity.Country,
                    _periodTime,
                    _titlesView,
                    _level);

                // Rows are built into a separate list and then appended, so rows already in
                // ComingUp are kept; only OnFiltersChosen clears them.
                var list = new ObservableCollection<CustomerRankScore>();

                foreach (var item in result)
                {
                    list.Add(
                        new CustomerRankScore
                        {
                            CustomerID = item.CustomerID,
                            ImageSource = GlobalUtilities.GetCustomerAvatarUrl(item.CustomerID, GlobalUtilities.AvatarType.Default, false),
                            DisplayName = item.DisplayName,
                            RankID = item.RankID,
                            RankDescription = CyvaLio.Settings.Lookups.Ranks.GetDescription(item.RankID, 0),
                            StepUpMonth = item.StepUpMonth
                        }
                    );
                }

                foreach (var item in list)
                {
                    ComingUp.Add(item);
                }
            }
            catch (Exception e)
            {
                // A failed call is reported through SetDataError and leaves ComingUp as it was;
                // IsBusy is still reset after the catch.
                await SetDataError(e);
            }

            IsBusy = false;
        }

        async void OnLoadMoreUpcomingPromotions()
        {
            _page++;
        }

        async void OnGoToReport()
        {
            // Opens the quick report named by this fixed identifier string.
            await Navigation.PushAsync(new QuickReportView("7C9D2FE9-BBDB-4384-8F90-E9287601146F"));
        }

        async void OnFilter()
        {
            // A new PopupPage is built per request, sliding in from the bottom over 600 ms with
            // spring easing and out toward the top over 300 ms.
            _filterContainer = new PopupPage()
            {
                Animation = new MoveAnimation
                {
                    PositionIn = MoveAnimationOptions.Bottom,
                    PositionOut = MoveAnimationOptions.Top,
                    DurationIn = 600,
                    DurationOut = 300,
                    EasingIn = Easing.SpringOut
                },

                Content = _filtersFrame
            };

            await Navigation.PushPopupAsync(_filterContainer);
        }

        /// <summary>
        /// Filters and _page are reset first, then the popup is removed, the list cleared and the
        /// reload awaited, so the rebuilt list holds only rows for the new filters.
        /// </summary>
        async void OnFiltersChosen(StepUpFilterWrapper filters)
        {
            _periodTime = filters.PeriodTime;
            _titlesView = filters.TitlesView;
            _level = filters.Level;
            _page = 0;

            await Navigation.RemovePopupPageAsync(_filterContainer);
            ComingUp.Clear();
            await GetDownlineScores();
        }

        #endregion
    }

    /// <summary>
    /// Carries the three filter values from the filter control to OnFiltersChosen.
    /// </summary>
    public class StepUpFilterWrapper
    {
        public PeriodTime PeriodTime { get; set; }
        public TitlesView TitlesView { get; set; }
        public LevelType Level { get; set; }
    }
}
