/*
 * Loads one lead by its GUID and turns it into a list of contact rows for display. Some rows carry
 * a command that opens a dialer, SMS or mail URI. Init fills LeadData and CurrentLead, and
 * ItemSelectedCommand runs the selected row's command. EditLeadCommand opens the edit view and
 * re-runs Init when that view finishes. DeleteLeadCommand removes CurrentLead after the user
 * confirms. The edit and delete paths use CurrentLead, so they depend on Init having completed.
 */
using CyvaLio.Localization.Resources;
using CyvaLio.Models;
using CyvaLio.Styles;
using CyvaLio.Views.Leads;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace CyvaLio.ViewModels.Leads
{
    class LeadDetailViewModel : ViewModelBase
    {
        private ObservableCollection<LeadContactDetailsModel> _leadData;
        private Solnenia_MobileApiModels.Shared.Lead _currentLead;
        
        /// <summary>
        /// Kept so the reload after an edit can fetch the same lead again.
        /// </summary>
        private Guid CurrentLeadGuid { get; set; }
        
        #region Properties

        public ObservableCollection<LeadContactDetailsModel> LeadData
        {
            get { return _leadData; }
            set
            {
                _leadData = value;
                OnPropertyChanged(nameof(LeadData));
            }
        }

        public Solnenia_MobileApiModels.Shared.Lead CurrentLead
        {
            get { return _currentLead; }
            set
            {
                _currentLead = value;
                OnPropertyChanged(nameof(CurrentLead));
            }
        }
        #endregion

        #region On Item Selected

        public Command ItemSelectedCommand { get; set; }

        private void OnItemSelected(object item)
        {
            // Items of another type are ignored, and so are rows built without an Action, which
            // are the name and address rows. A row's command runs only if it reports that it can
            // execute.
            var contactDetailsModel = item as LeadContactDetailsModel;

            if (contactDetailsModel?.Action == null)
            {
                return;
            }

            if (contactDetailsModel.Action.CanExecute(null))
            {
                contactDetailsModel.Action.Execute(null);
            }
        }
        #endregion

        #region Edit Lead

        public Command EditLeadCommand { get; set; }
        private async void OnEditLead()
        {
            AddLeadView addLeadView = new AddLeadView(CurrentLead, false);
            (addLeadView.BindingContext as AddLeadViewModel).ActionFinishCommand = new Command(() => { Init(CurrentLeadGuid); });
            await Navigation.PushAsync(addLeadView);
        }
        #endregion

        #region Delete Lead

        public Command DeleteLeadCommand { get; set; }

        private async void OnDeleteLead()
        {
            try
            {

                // Nothing is sent to the service unless the user confirms. Any exception from the
                // confirmation, the service call or navigation falls to the catch and shows the
                // same error as a false response.
                var answer = await Alert.DisplayAlert(Labels.Alert, Labels.DeleteLeadConfirmation, Labels.OK, Labels.Cancel);
                if (!answer) return;

                var response = await App.MobileApi.LeadsService.DeleteLead(CurrentLead);

                if (response)
                {
                    await Alert.DisplayAlert(Labels.Done, Labels.LeadDeleted, Labels.OK);
                    // Leaves the detail page once the lead is gone, since its rows now describe a
                    // deleted record.
                    await Navigation.PopAsync();
                }
                else
                {
                   await Alert.DisplayAlert(Labels.Error, Labels.Error_UnableToDeleteLead, Labels.OK);
                }
            }
            catch
            {
                await Alert.DisplayAlert(Labels.Error, Labels.Error_UnableToDeleteLead, Labels.OK);
            }
        }

        #endregion

        public LeadDetailViewModel(Page context, Guid leadID) : base(context)
        {
            CurrentLeadGuid = leadID;
            LeadData = new ObservableCollection<LeadContactDetailsModel>();
            ItemSelectedCommand = new Command((object item) => { OnItemSelected(item); });
            DeleteLeadCommand = new Command(() => { OnDeleteLead(); });
            EditLeadCommand = new Command(() => { OnEditLead();  });

            // Init is async void, so the constructor returns before the lead is loaded, and
            // CurrentLead stays null until the fetch completes.
            Init(leadID);
        }

        private async void Init(Guid guid)
        {
            try
            {
                IsBusy = true;
                // Clearing before the fetch keeps a reload from appending a second set of rows.
                LeadData.Clear();

                var leadInfo = await App.MobileApi.LeadsService.GetLead(guid);
                CurrentLead = leadInfo;

                // Rows are added in a fixed order: name, home phone, mobile call, mobile SMS,
                // email, address. Only the phone, SMS and email rows get an Action.
                LeadData.Add(new LeadContactDetailsModel() { Title = Labels.Leads, Subtitle = $"{leadInfo.FirstName} {leadInfo.LastName}", LIcon = Icons.User });

                // Spaces are stripped before the URI is built, so "12 34" opens tel:1234. A blank
                // or whitespace-only number makes the command do nothing.
                LeadData.Add(new LeadContactDetailsModel() { Action = new Command(() => { if (string.IsNullOrWhiteSpace(leadInfo.Phone)) return; Device.OpenUri(new Uri($"tel:{ leadInfo.Phone.Replace(" ", "") }")); }), Title = leadInfo.Phone, Subtitle = Labels.Home, LIcon = Icons.Phone });

                LeadData.Add(new LeadContactDetailsModel() { Action = new Command(() => { if (string.IsNullOrWhiteSpace(leadInfo.MobilePhone)) return; Device.OpenUri(new Uri($"tel:{ leadInfo.MobilePhone.Replace(" ", "") }")); }), Title = leadInfo.MobilePhone, Subtitle = Labels.Mobile, LIcon = Icons.Phone });

                LeadData.Add(new LeadContactDetailsModel() { Action = new Command(() => { if (string.IsNullOrWhiteSpace(leadInfo.MobilePhone)) return; Device.OpenUri(new Uri($"sms:{ leadInfo.MobilePhone.Replace(" ", "") }")); }), Title = leadInfo.MobilePhone, Subtitle = Labels.Mobile, LIcon = Icons.SMS });

                LeadData.Add(new LeadContactDetailsModel() { Action = new Command(() => { if (string.IsNullOrWhiteSpace(leadInfo.Email)) return; Device.OpenUri(new Uri($"mailto:{ leadInfo.Email}")); }), Title = leadInfo.Email, Subtitle = Labels.Email, LIcon = Icons.Mail });

                LeadData.Add(new LeadContactDetailsModel() { Title = leadInfo.Address1, Subtitle = Labels.Address, LIcon = Icons.MapMarker });
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }
            // Runs after both success and a caught error, so the busy flag is cleared either way.
            IsBusy = false;
        }
    }
}
