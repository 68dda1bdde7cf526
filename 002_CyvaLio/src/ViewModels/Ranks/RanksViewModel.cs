/*
 * Shows a member's rank ladder and the qualifications for one rank at a time. LoadRanks fetches
 * the customer and their rank-progress list from App.DataService, then takes the current rank and
 * its percentage from the matching entry. Tapping a rank or paging with ChangePageCommand sets
 * RankIndex. That raises the paging properties and loads that rank's qualifications, which are
 * cached on the CustomerRankProgress item itself. RankIndex is checked against Ranks, so paging
 * does nothing until the ranks have loaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CyvaLio.Models;
using CyvaLio.Models.Ranks;
using Xamarin.Forms;

namespace CyvaLio.ViewModels.Ranks
{
    /// <summary>
    /// A member's ranks: the current one with its progress, every rank with the progress towards
    /// it, and, for the rank tapped, its qualifications, paged rank by rank.
    /// </summary>
    class RanksViewModel : ViewModelBase
    {
        readonly int _customerID;
        bool _isQualificationsEnabled;
        int _rankIndex;
        Rank _currentRank;
        decimal _currentRankProgress;
        ObservableCollection<CustomerRankProgress> _ranks = new ObservableCollection<CustomerRankProgress>();

        /// <summary>
        /// A customerID of 0 is the signed-in member.
        /// </summary>
        public RanksViewModel(Page context, int customerID) : base(context)
        {
            // Resolved once here; every later call uses _customerID, and App.Identity must be set
            // when 0 is passed.
            _customerID = customerID == 0 ? App.Identity.CustomerID : customerID;
            GetQualificationsCommand = new Command(param => OnRankTapped(param as CustomerRankProgress));
            // The parameter must be a numeric string, or int.Parse throws; a result out of range,
            // such as -1 at index 0, is ignored by the RankIndex setter.
            ChangePageCommand = new Command(param => RankIndex += int.Parse((string)param));
            LoadRanks();
        }

        public ObservableCollection<CustomerRankProgress> Ranks
        {
            get => _ranks;
            set
            {
                _ranks = value;
                OnPropertyChanged(nameof(Ranks));
            }
        }

        public Rank CurrentRank
        {
            get => _currentRank;
            set
            {
                _currentRank = value;
                OnPropertyChanged(nameof(CurrentRank));
            }
        }

        /// <summary>
        /// How much of its current rank's requirements the member meets, in percent.
        /// </summary>
        public decimal CurrentRankProgress
        {
            get => _currentRankProgress;
            set
            {
                _currentRankProgress = value;
                OnPropertyChanged(nameof(CurrentRankProgress));
            }
        }

        public bool IsQualificationsEnabled
        {
            get => _isQualificationsEnabled;
            set
            {
                _isQualificationsEnabled = value;
                OnPropertyChanged(nameof(IsQualificationsEnabled));
            }
        }

        /// <summary>
        /// The rank the qualifications show; moving to another loads its qualifications.
        /// </summary>
        public int RankIndex
        {
            get => _rankIndex;
            set
            {
                if (value < 0 || value >= Ranks.Count)
                {
                    return;
                }
                _rankIndex = value;
                OnPropertyChanged(nameof(RankIndex));
                OnPropertyChanged(nameof(RankDisplayed));
                OnPropertyChanged(nameof(CanMoveToPrevious));
                OnPropertyChanged(nameof(CanMoveToNext));
                // There is no equality check, so setting the same index again still notifies and
                // calls LoadQualifications, which returns at once when the rank is cached.
                LoadQualifications(RankDisplayed);
            }
        }

        /// <summary>
        /// The setter never stores a negative index, so Count &gt; _rankIndex is enough to guard
        /// the empty list before loading.
        /// </summary>
        public CustomerRankProgress RankDisplayed => Ranks.Count > _rankIndex ? Ranks[_rankIndex] : null;

        public bool CanMoveToPrevious => _rankIndex > 0;

        /// <summary>
        /// With no ranks, Count - 1 is -1, so this is false.
        /// </summary>
        public bool CanMoveToNext => _rankIndex < Ranks.Count - 1;

        public Command GetQualificationsCommand { get; }

        /// <summary>
        /// "-1" shows the rank before, "1" the rank after.
        /// </summary>
        public Command ChangePageCommand { get; }

        async void LoadRanks()
        {
            IsBusy = true;
            try
            {
                var customer = await App.DataService.GetCustomerAsync(_customerID);
                Ranks = new ObservableCollection<CustomerRankProgress>(await App.DataService.GetCustomerRanksProgress(_customerID));
                CurrentRank = customer.Rank;
                // When the customer's rank is missing from the list, the progress shows 0.
                CurrentRankProgress = Ranks.FirstOrDefault(r => r.RankID == customer.RankID)?.Progress ?? 0;
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }
            IsBusy = false;
        }

        void OnRankTapped(CustomerRankProgress rank)
        {
            if (rank == null)
            {
                return;
            }
            // IndexOf finds the same instance. Because _rankIndex starts at 0, tapping the first
            // rank still goes through the setter and loads its qualifications. A rank not in the
            // list gives -1, which the setter ignores.
            RankIndex = Ranks.IndexOf(rank);
            IsQualificationsEnabled = true;
        }

        /// <summary>
        /// Loads a rank's qualifications once, into one group titled with the rank.
        /// </summary>
        async void LoadQualifications(CustomerRankProgress rank)
        {
            // The cache marker is RankQualificationsData; a failed load leaves it null, so the
            // next visit tries again.
            if (rank == null || rank.RankQualificationsData != null)
            {
                return;
            }
            try
            {
                var qualification = await App.DataService.GetCustomerRankQualificationsAsync(_customerID, rank.RankID);
                // The percentage is rounded to a whole number: a Progress of 66.6 shows as "67%".
                rank.RankQualificationsData = new CustomerRankQualificationsModel
                {
                    Rank = rank.RankDescription,
                    Percentage = $"{rank.Progress:N0}%",
                    Qualifications = new List<CustomerRankQualificationsGroupModel>
                    {
                        new CustomerRankQualificationsGroupModel(rank.RankDescription, false, qualification.Qualifications)
                    }
                };
                // The item changed inside, so the views bound to it read it again.
                Ranks[Ranks.IndexOf(rank)] = rank;
                // Raised even if the user has paged on meanwhile; the view then just rereads the
                // rank now shown.
                OnPropertyChanged(nameof(RankDisplayed));
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }
        }
    }
}
