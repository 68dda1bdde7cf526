/*
 * Fetches all leads, sorts them by first name and splits them into groups by first letter for a
 * grouped list. Each group is wrapped in a LeadListModel keyed by that letter in upper case.
 * GetLeads does the fetch, builds Leads and then sets MissingLeads. Selecting a lead opens its
 * detail page, and AddLeadCommand opens an add view with no lead. Nothing is loaded in the
 * constructor, so Leads stays null until GetLeads runs.
 */
using CyvaLio.Models;
using CyvaLio.Styles;
using CyvaLio.Views.Leads;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Solnenia_MobileApiModels.Shared;
using CyvaLio.Localization;

namespace CyvaLio.ViewModels.Leads
{
    class LeadsViewModel : ViewModelBase
    {
        private string _title;
        private ObservableCollection<LeadListModel> _leads;
        private bool _missingLeads;

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        #region On Add Lead 

        public Command AddLeadCommand { get; set; }
        private async void OnAddLead()
        {
            await Navigation.PushAsync(new AddLeadView(null, true));
        }
        #endregion

        public ObservableCollection<LeadListModel> Leads
        {
            get { return _leads; }
            set
            {
                _leads = value;
                OnPropertyChanged(nameof(Leads));
            }
        }

        public bool MissingLeads
        {
            get { return _missingLeads; }
            set
            {
                _missingLeads = value;
                OnPropertyChanged(nameof(MissingLeads));
            }
        }

        public LeadsViewModel(Page context) : base(context)
        {
            AddLeadCommand = new Command(() => { OnAddLead(); });

            LeadSelectedCommand = new Command((object item) => { OnLeadSelected(item); });

            GetLeadsCommand = new Command(() => { GetLeads(); });
        }

        #region Ability to Select an entire Lead

        public Command LeadSelectedCommand { get; set; }

        public async void OnLeadSelected(object item)
        {
            // Only Lead items navigate; anything else, such as a LeadListModel group, is ignored.
            var lead = item as Lead;

            if (lead == null)
            {
                return;
            }

            await Navigation.PushAsync(new LeadDetailPage(lead.LeadID));
        }
        #endregion

        #region Get Leads from Service

        public Command GetLeadsCommand { get; set; }

        public async void GetLeads()
        {
            try
            {
                IsBusy = true;
                var leads = await App.MobileApi.LeadsService.GetLeads();
                // A fresh collection replaces the old one on each call, so a refresh never
                // duplicates groups.
                Leads = new ObservableCollection<LeadListModel>();
                // Sorting uses the upper-cased first name so that case does not reorder names. For
                // example, "bill", "Bob", "anna" become anna, bill, Bob, which gives groups A and
                // B.
                var grouped = GetLeadsGroups(leads.OrderBy(e => e.FirstName?.ToUpper()).ToList());
                foreach (var group in grouped)
                {
                    // Every group returned by GetLeadsGroups holds at least one lead with a
                    // non-empty first name, and this indexing relies on that.
                    var first = group[0].FirstName[0].ToString().ToUpper();
                    var item = new LeadListModel(first, first);
                    foreach (var lead in group)
                    {
                        item.Add(lead);
                    }

                    Leads.Add(item);
                }
            }
            catch (System.Exception e)
            {
                await SetDataError(e);
            }
            // True when no group was built. That happens when the service returned no named leads,
            // or when an exception came before Leads was assigned.
            MissingLeads = !(Leads != null && Leads.Count > 0);
            IsBusy = false;
        }

        private List<List<Lead>> GetLeadsGroups(List<Lead> orderedLeads)
        {
            var groups = new List<List<Lead>>();
            // Starting from '\0' makes the first named lead open the first group.
            var currentLetter = '\0';
            foreach (var lead in orderedLeads)
            {
                // Leads with a null or empty first name are dropped from the list entirely.
                if (string.IsNullOrEmpty(lead.FirstName))
                {
                    continue;
                }
                // A new group starts whenever the lower-cased first letter differs from the
                // previous lead's. The grouping therefore relies on its input being sorted.
                if (currentLetter != lead.FirstName.ToLower()[0])
                {
                    currentLetter = lead.FirstName.ToLower()[0];
                    groups.Add(new List<Lead>());
                }
                groups[groups.Count - 1].Add(lead);
            }
            return groups;
        }
        #endregion
    }
}
