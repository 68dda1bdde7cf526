/*
 * Builds the enrollment screen for the signed-in customer. The constructor decides whether the
 * member section is visible, wires the share, copy and browser commands, and starts fetching three
 * enrollment URLs and a QR image from the mobile API without awaiting it. All results are written
 * into the single EnrollModel exposed as EnrollSource. The commands then read the links from that
 * model, so they work with whatever the fetch has stored so far.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Solnenia_MobileApiModels.Shared;
using CyvaLio.Localization.Resources;
using CyvaLio.Models.Enroll;
using CyvaLio.Services.Clipboard;
using CyvaLio.Styles;
using CyvaLio.Utilities;
using CyvaLio.ViewModels.SocialShare;
using Xamarin.Forms;

namespace CyvaLio.ViewModels.Enroll
{
    class EnrollViewModel : ViewModelBase
    {
        /// <summary>
        /// Set once in the constructor from the customer's region and never changed afterwards.
        /// </summary>
        private bool _showMemberSection;
        public bool ShowMemberSection
        {
            get => _showMemberSection;
            set
            {
                _showMemberSection = value;
                OnPropertyChanged();
            }
        }

        public Command CopyLinkCommand { get; set; }
        public Command CopyLinkDistributorCommand { get; set; }
        public Command CopyLinkMemberCommand { get; set; }
        public Command ShareCommand { get; set; }
        public Command OpenInBrowserCommand { get; set; }

        private EnrollModel _enrollSource;
        public EnrollModel EnrollSource
        {
            get => this._enrollSource;
            set
            {
                this._enrollSource = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Cleared by the first failed fetch so that a second failure reports the error instead of
        /// retrying.
        /// </summary>
        bool _retry = true;

        public EnrollViewModel(Page context) : base(context)
        {
            // True for America customers and for the country codes ZA, BW and NA. For example,
            // Country "BW" gives true, while any other code gives false unless IsAmericaCustomer()
            // holds.
            ShowMemberSection = App.Identity.IsAmericaCustomer() || App.Identity.Country == "ZA" || App.Identity.Country == "BW" ||
                                App.Identity.Country == "NA";

            //Command Buttons
            this.ShareCommand = new Command(() => this.OnShare());
            this.CopyLinkCommand = new Command(() => this.OnCopy());
            this.CopyLinkDistributorCommand = new Command(() => this.OnCopyDistributor());
            this.CopyLinkMemberCommand = new Command(() => this.OnCopyMember());
            this.OpenInBrowserCommand = new Command(() => this.OnOpenInBrowser());

            // Created before the fetch starts so that the bindings and RequestEnrollSource write
            // into a non-null model.
            EnrollSource = new EnrollModel();
            //Initial download of QR and enroll URL
            RequestEnrollSource();
        }

        /// <summary>
        /// Replaces Tips with four entries in a fixed order. The third entry comes from Labels and
        /// the other three come from RegionLabels.
        /// </summary>
        private void CreateTips()
        {
            var tips = new ObservableCollection<TipEnrollModel>
            {
                new TipEnrollModel
                {
                    Content = RegionLabels.QROption1
                },
                new TipEnrollModel
                {
                    Content = RegionLabels.QROption2
                },
                new TipEnrollModel
                {
                    Content = Labels.QROption3
                },
                new TipEnrollModel
                {
                    Content = RegionLabels.QROption4
                }
            };
            this.EnrollSource.Tips = tips;
        }

        /// <summary>
        /// The three URL requests run one after another. The links are assigned only after all
        /// three succeed, so a failure in any request leaves all three unset. Only the autopool
        /// link is encoded into the QR image.
        /// </summary>
        public async Task RequestEnrollSource()
        {
            try
            {
                //Get Enrollment URL
                var enrollLink = await App.MobileApi.LoginService.GetEnrollmentUrl(App.Identity.CustomerID , EnrollmentType.Autopool);
                var distributorLink = await App.MobileApi.LoginService.GetEnrollmentUrl(App.Identity.CustomerID, EnrollmentType.Distributor);

                var memberLink = await App.MobileApi.LoginService.GetEnrollmentUrl(App.Identity.CustomerID, EnrollmentType.Member);
                //Set the EnrollSource URL
                this.EnrollSource.EnrollLink = enrollLink;
                this.EnrollSource.EnrollDistributorLink = distributorLink;
                this.EnrollSource.EnrollMemberLink = memberLink;
                // Tips are built only after the links have been fetched, so a failed fetch also
                // leaves Tips unset.
                this.CreateTips();

                //Get parameters for the QR downloader
                var background = GlobalUtilities.ColorToString(Colors.DefaultBackground);
                var foreground = GlobalUtilities.ColorToString(Colors.QRColor);
                
                //Get QR Code from server
                var qrArray = await App.MobileApi.AccountService.GetQR(enrollLink , background , foreground);

                // The factory creates a new MemoryStream over the same byte array on each call, so
                // the image can be read again whenever it is reloaded.
                this.EnrollSource.QRSource = ImageSource.FromStream(() => new MemoryStream(qrArray));
                // Raised explicitly because only members of the existing instance changed, and the
                // EnrollSource setter was never called.
                OnPropertyChanged(nameof(this.EnrollSource));
            }
            catch (System.Exception e)
            {
                // Only one retry is made for the life of this view model, since _retry is never
                // reset; a second failure leaves the links and QR code unset and is told.
                if (_retry)
                {
                    _retry = false;
                    RequestEnrollSource();
                }
                else
                    await SetDataError(e);
            }
        }

        private void OnShare()
        {
            // Sharing always uses the autopool link and never the distributor or member link.
            DependencyService.Get<ISocialShare>().ShareMe(this.EnrollSource.EnrollLink, Labels.Enroller);
        }

        /// <summary>
        /// The three copy handlers differ only in which link they copy. Each returns silently when
        /// no IClipboard service is registered, and otherwise shows the success alert after the
        /// copy call.
        /// </summary>
        private async void OnCopy()
        {
            var clipboard = DependencyService.Get<IClipboard>();
            if (clipboard == null) return;
            clipboard.SetTextAsync(this.EnrollSource.EnrollLink);
            await Alert.DisplayAlert(Labels.Done, Labels.ClipboardCopySuccess, Labels.OK);
        }

        private async void OnCopyDistributor()
        {
            var clipboard = DependencyService.Get<IClipboard>();
            if (clipboard == null) return;
            clipboard.SetTextAsync(this.EnrollSource.EnrollDistributorLink);
            await Alert.DisplayAlert(Labels.Done, Labels.ClipboardCopySuccess, Labels.OK);
        }

        private async void OnCopyMember()
        {
            var clipboard = DependencyService.Get<IClipboard>();
            if (clipboard == null) return;
            clipboard.SetTextAsync(this.EnrollSource.EnrollMemberLink);
            await Alert.DisplayAlert(Labels.Done, Labels.ClipboardCopySuccess, Labels.OK);
        }

        private void OnOpenInBrowser()
        {
            // The Uri constructor throws on a null or malformed link. The empty catch swallows
            // that, so a tap before the links load does nothing.
            try
            {
                Device.OpenUri(new Uri(this.EnrollSource.EnrollLink));
            }
            catch { }
        }

    }
}
