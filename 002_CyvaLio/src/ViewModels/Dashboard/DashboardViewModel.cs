/*
 * Builds the dashboard in one pass started by the constructor: the member's header, then banners,
 * next period's step-ups, the three newest news items, the challenges, and last the card notice.
 * Every section is fetched and filled in that order inside a single try. A failure therefore shows
 * the generic error alert, keeps the sections already filled, and leaves the later ones empty.
 * Header, Challenge and HasCardIssue are replaced and announced through their setters, while the
 * three lists are fixed collections filled item by item.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using CyvaLio.Controls;
using CyvaLio.Models;
using CyvaLio.Models.Challenge;
using CyvaLio.Models.PaymentMethods;
using CyvaLio.Settings.Lookups;
using CyvaLio.Utilities;
using CyvaLio.Views.Commissions;
using CyvaLio.Views.Dashboard;
using CyvaLio.Views.News;
using CyvaLio.Views.Profile;
using CyvaLio.Views.UpcommingPromotions;
using Solnenia_MobileApiModels.Shared;
using Xamarin.Forms;

namespace CyvaLio.ViewModels.Dashboard
{
    /// <summary>
    /// The signed-in member's dashboard: a header with their rank, next rank and this period's
    /// earnings, the company's banners, the members stepping up next period, the latest news,
    /// their challenge, and a notice when the card of their auto orders can't pay them.
    /// </summary>
    public class DashboardViewModel : ViewModelBase
    {
        /// <summary>
        /// Supplied by the page; it is called once with the banner count after the carousel items
        /// are added.
        /// </summary>
        readonly Command _onCarouselLoaded;
        DashboardHeaderModel _header;
        DashboardChallengeModel _challenge = new DashboardChallengeModel();
        bool _hasCardIssue;

        /// <summary>
        /// onCarouselLoaded gets the number of banners once they are loaded.
        /// </summary>
        public DashboardViewModel(Page context, Command onCarouselLoaded) : base(context)
        {
            _onCarouselLoaded = onCarouselLoaded;
            OpenProfileCommand = new Command(() => Open(() => new ProfileView(0)));
            OpenCommissionsCommand = new Command(() => Open(() => new CommissionsView()));
            OpenStepUpsCommand = new Command(() => Open(() => new UpcomingPromotionsView()));
            // Another member's profile opens over the dashboard; the Profile tab is one's own.
            StepUpSelectedCommand = new Command(async param =>
            {
                // Parameters of any other type are ignored.
                if (param is CustomerRankScore score)
                {
                    await Navigation.PushAsync(new ProfileView(score.CustomerID));
                }
            });
            LoadDashboard();
        }

        public DashboardHeaderModel Header
        {
            get => _header;
            set
            {
                _header = value;
                OnPropertyChanged(nameof(Header));
            }
        }

        public ObservableCollection<DashboardCarouselSource> Banners { get; } = new ObservableCollection<DashboardCarouselSource>();

        public ObservableCollection<CustomerRankScore> StepUps { get; } = new ObservableCollection<CustomerRankScore>();

        public ObservableCollection<DashboardNewsModel> News { get; } = new ObservableCollection<DashboardNewsModel>();

        public DashboardChallengeModel Challenge
        {
            get => _challenge;
            set
            {
                _challenge = value;
                OnPropertyChanged(nameof(Challenge));
            }
        }

        public bool HasCardIssue
        {
            get => _hasCardIssue;
            set
            {
                _hasCardIssue = value;
                OnPropertyChanged(nameof(HasCardIssue));
            }
        }

        public Command OpenProfileCommand { get; }
        public Command OpenCommissionsCommand { get; }
        public Command OpenStepUpsCommand { get; }
        public Command StepUpSelectedCommand { get; }

        /// <summary>
        /// Hands App.NavigatePage a factory rather than a built page, wrapped in a
        /// NavigationListItem.
        /// </summary>
        static void Open(Func<Page> page) => App.NavigatePage(new NavigationListItem { Page = page });

        async void LoadDashboard()
        {
            IsBusy = true;
            var me = App.Identity;
            try
            {
                // First throws when no customer comes back, and the catch then shows the error so
                // that nothing else loads.
                var customer = (await App.MobileApi.CustomerService.GetCustomers(me.CustomerID)).Customers.First();
                // Takes the first progress entry, in the order the service returns them, whose
                // RankID is above the member's. With entries for ranks 4 and 5 and the member at
                // rank 3, that is rank 4; null means no entry is higher.
                var next = (await App.DataService.GetCustomerRanksProgress(me.CustomerID)).FirstOrDefault(r => r.RankID > customer.RankId);
                var earnings = await App.DataService.GetCustomerRealTimeCommissionsAsync(me.CustomerID);
                // Earnings sums each real-time commission's TotalRounded and gives 0 when there
                // are none. RegionInfo throws for a country name it does not recognise, which ends
                // the load through the catch.
                Header = new DashboardHeaderModel
                {
                    AvatarUrl = GlobalUtilities.GetCustomerAvatarUrl(me.CustomerID, GlobalUtilities.AvatarType.Large),
                    Username = $"{customer.FirstName} {customer.LastName}",
                    CustomerTypeID = customer.CustomerType,
                    CurrentRankID = customer.RankId,
                    // At the top rank the next rank is the current one, which reads as completed.
                    NextRankID = next?.RankID ?? customer.RankId,
                    NextRankProgress = next?.Progress ?? 100,
                    Earnings = earnings.Sum(c => c.TotalRounded),
                    // A member without commissions yet earns nothing, in their country's currency.
                    CurrencyCode = earnings.FirstOrDefault()?.CurrencyCode ?? new System.Globalization.RegionInfo(me.Country).ISOCurrencySymbol
                };

                // Banners are added in ascending Order, and each command captures its own banner
                // because a foreach variable is fresh on each pass. Internal navigation opens
                // PDFWebView, flagged as a PDF when the address ends in .pdf in any letter case,
                // such as Guide.PDF. Any other action hands the address to Device.OpenUri.
                foreach (var banner in (await App.MobileApi.CompanyService.GetBanners()).OrderBy(b => b.Order))
                {
                    Banners.Add(new DashboardCarouselSource
                    {
                        URL = banner.ImageUrl,
                        Title = banner.Title,
                        Order = banner.Order,
                        Command = new Command(async () =>
                        {
                            // A banner opens its page inside the app, or in the app that handles
                            // its address.
                            if (banner.Action == BannerClickActions.InternalWebViewNavigation)
                                await Navigation.PushAsync(new PDFWebView(banner.Title, banner.Url, banner.Url.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase)));
                            else
                                Device.OpenUri(new Uri(banner.Url));
                        })
                    });
                }
                // Called after every banner is added, so the page receives the final count; a null
                // command is skipped.
                _onCarouselLoaded?.Execute(Banners.Count);

                // Asks for next period's step-ups in the member's own country and market period
                // type, across all titles and levels.
                var stepUps = await App.MobileApi.RanksService.GetNewStepUps(me.CustomerID, PeriodTypes.GetMarketPeriodType(me.Country), me.Country, PeriodTime.Next, TitlesView.AllTitles, LevelType.All);
                foreach (var stepUp in stepUps)
                {
                    StepUps.Add(new CustomerRankScore
                    {
                        CustomerID = stepUp.CustomerID,
                        ImageSource = GlobalUtilities.GetCustomerAvatarUrl(stepUp.CustomerID, GlobalUtilities.AvatarType.Default, false),
                        DisplayName = stepUp.DisplayName,
                        RankID = stepUp.RankID,
                        RankDescription = CyvaLio.Settings.Lookups.Ranks.GetDescription(stepUp.RankID, 0),
                        StepUpMonth = stepUp.StepUpMonth
                    });
                }

                // Keeps only the three newest items by CreatedDate, and each card shows that date
                // in the current culture's long date pattern. Every command captures its own
                // item's NewsId.
                foreach (var news in (await App.MobileApi.CompanyService.GetCompanyNews()).CompanyNews.OrderByDescending(n => n.CreatedDate).Take(3))
                {
                    News.Add(new DashboardNewsModel
                    {
                        Title = news.Description,
                        Content = $"{news.CreatedDate:D}",
                        Command = new Command(() => Open(() => new NewsViewNew(news.NewsId)))
                    });
                }

                // The current challenge is the highest-level non-partner one, and the partner
                // challenge is the first partner one. ToChallenge turns a missing reply into an
                // empty Challenge, so the bindings still get an object.
                var challenges = await App.MobileApi.ChallengeService.GetChallenges();
                Challenge = new DashboardChallengeModel
                {
                    CurrentChallenge = ToChallenge(challenges.Where(c => !c.IsPartner).OrderByDescending(c => c.ChallengeLevel).FirstOrDefault()),
                    CurrentParentChallenge = ToChallenge(challenges.FirstOrDefault(c => c.IsPartner))
                };

                // The && skips the check for members outside America, so they make no auto-order
                // or payment-method calls.
                HasCardIssue = me.IsAmericaCustomer() && await CardCantPayAutoOrders();
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }
            // Runs after success or after the error alert, clearing the busy flag either way.
            IsBusy = false;
        }

        /// <summary>
        /// Copies the reply's fields and casts its numeric level and status into the app's enums.
        /// </summary>
        static Models.Challenge.Challenge ToChallenge(Solnenia_MobileApiModels.ResponseModels.ChallengeReply reply) => reply == null
            ? new Models.Challenge.Challenge()
            : new Models.Challenge.Challenge
            {
                ChallengeID = reply.ChallengeID,
                CustomerID = reply.CustomerID,
                ChallengeLevel = (ChallengeLevel)reply.ChallengeLevel,
                ChallengeStatus = (ChallengeStatusType)reply.ChallengeStatus,
                IsPartner = reply.IsPartner
            };

        /// <summary>
        /// True when an active auto order waits and no card on file is valid.
        /// </summary>
        async System.Threading.Tasks.Task<bool> CardCantPayAutoOrders()
        {
            var autoOrders = await App.MobileApi.CustomerService.GetAutoOrders(1, 50);
            // Returns false at once unless some auto order has status ID 0, which skips the
            // payment-method call.
            if (!autoOrders.Any(a => a.AutoOrderStatusID == 0))
            {
                return false;
            }
            var methods = await App.DataService.GetCustomerPaymentMethodsAsync(App.Identity.CustomerID);
            // Any valid CreditCard clears the notice; with no cards at all, or only invalid ones,
            // the result is true.
            return !methods.OfType<CreditCard>().Any(c => c.IsValid);
        }
    }
}
