/*
 * Lists quick reports filtered for the signed-in customer's region and tracks which one is open.
 * The constructor starts ApiRequest without awaiting it. After a one-second delay, ApiRequest
 * loads the reports, removes or retitles entries by report ID according to region, fills
 * QuickReportList, and preselects reportId when one is given. Selecting an item sets
 * SelectedReport and turns on IsReportDetailEnabled, and tel: links arriving through
 * NavigatingCommand open a phone-option sheet.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Solnenia_MobileApiModels.ResponseModels;
using CyvaLio.Controls;
using CyvaLio.Helpers;
using CyvaLio.Utilities;
using Xamarin.Forms;

namespace CyvaLio.ViewModels
{
    class QuickReportViewModel : ViewModelBase
    {
        bool _isReportDetailEnabled;
        ReportDefinitionReply _selectedReport;
        ObservableCollection<ReportDefinitionReply> _quickReportList;

        public bool IsReportDetailEnabled
        {
            get => _isReportDetailEnabled;
            set
            {
                _isReportDetailEnabled = value;
                OnPropertyChanged("IsReportDetailEnabled");
            }
        }

        public ReportDefinitionReply SelectedReport
        {
            get => _selectedReport;
            set
            {
                _selectedReport = value;
                OnPropertyChanged("SelectedReport");
            }
        }

        public Command SelectedItemCommand { get; set; }
        /// <summary>
        /// A null or non-report parameter is ignored, so a preselected reportId that is not in the
        /// list leaves nothing selected.
        /// </summary>
        async void OnItemSelected(object param)
        {
            var item = param as ReportDefinitionReply;
            if (item == null) return;

            SelectedReport = item;
            IsReportDetailEnabled = true;
        }

        public Command NavigatingCommand { get; set; }
        /// <summary>
        /// Only tel: links are handled here; ShowPhoneOptions picks the options by region. Other
        /// links get no handling from this method.
        /// </summary>
        async Task OnNavigating(string url)
        {
            if (url.StartsWith("tel:"))
            {
                // Dropping the four-character "tel:" prefix turns "tel:5551234" into "5551234".
                var phoneNumber = url.Substring(4);
                ShowPhoneOptions(phoneNumber);
            }
        }

        public ObservableCollection<ReportDefinitionReply> QuickReportList
        {
            get => _quickReportList;
            set
            {
                _quickReportList = value;
                OnPropertyChanged("QuickReportList");
            }
        }

        public QuickReportViewModel(Page context, string reportId = null) : base(context)
        {
            QuickReportList = new ObservableCollection<ReportDefinitionReply>();

            SelectedItemCommand = new Command((param) => OnItemSelected(param));

            NavigatingCommand = new Command<string>((param) => OnNavigating(param));

            ApiRequest(reportId);
        }

        async void ApiRequest(string reportId)
        {
            // IsBusy is raised before the delay, so the busy indicator shows for at least a
            // second.
            IsBusy = true;

            await Task.Delay(1000);

            try
            {
                // The list is cleared first so that a repeated request does not add duplicates.
                QuickReportList.Clear();

                var reports = (await App.MobileApi.ReportingService.GetReports(1)).ToList();
                // Guid.ToString gives lowercase hex, so each ID is upper-cased to match the
                // uppercase literals. There are three cases: outside America and Oceania, three
                // IDs are removed and one is retitled; in Oceania one ID is removed; in America a
                // different one is removed.
                if (!App.Identity.IsAmericaCustomer() && !App.Identity.IsOceaniaCustomer())
                {
                    reports.RemoveAll(r => r.ReportId.ToString().ToUpper() == "1399226D-B805-4854-A7B8-4EB65D6A6F9C" ||
                                           r.ReportId.ToString().ToUpper() == "F468C15B-C493-4988-9722-28C2D6BC2DB9" ||
                                           r.ReportId.ToString().ToUpper() == "FD52B600-1589-493A-99E5-46B8FDDE7E65");
                    reports.FirstOrDefault(r => r.ReportId.ToString().ToUpper() == "2449FA5C-B94B-4A09-AC0F-F0EC08F5C107").Title = "New Distributors and Members";
                }
                else if (App.Identity.IsOceaniaCustomer())
                {
                    reports.RemoveAll(r => r.ReportId.ToString().ToUpper() == "FD52B600-1589-493A-99E5-46B8FDDE7E65");
                }
                else
                {
                    reports.RemoveAll(r => r.ReportId.ToString().ToUpper() == "29C263B6-0E4E-498F-B74E-5C6B2EFAE532");
                }
                reports.ForEach(i => QuickReportList.Add(i));

                if (!string.IsNullOrEmpty(reportId))
                {
                    // A malformed reportId makes the Guid constructor throw a FormatException,
                    // which the catch below reports through SetDataError.
                    OnItemSelected(QuickReportList.FirstOrDefault(e => e.ReportId == new Guid(reportId)));
                }
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }

            IsBusy = false;
        }

        async Task ShowPhoneOptions(string phone)
        {
            PhoneOption[] options;
            // America and Oceania customers get Dial and SMS, and every other customer also gets
            // WhatsApp; the sheet title passed is an empty string.
            if (App.Identity.IsAmericaCustomer() || App.Identity.IsOceaniaCustomer())
            {
                options = new PhoneOption[] { PhoneOption.Dial, PhoneOption.Sms };
            }
            else
            {
                options = new PhoneOption[] { PhoneOption.Dial, PhoneOption.Sms, PhoneOption.Whatsapp };
            }
            await Helpers.PhoneTools.ShowOptions("", phone, options);
        }
    }
}
