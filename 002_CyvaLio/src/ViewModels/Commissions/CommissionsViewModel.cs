/*
 * Loads the signed-in member's commissions once, when the view model is built, and exposes them as
 * a bindable list that the filter command can reorder by period start date. Tapping a commission
 * builds a CommissionsDetailBonusModel from it and then sets IsDetailCommissionPresented. Every
 * load path keeps IsBusy on while it runs. Any failure becomes the shared generic error alert
 * instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CyvaLio.Localization.Resources;
using CyvaLio.Models.Commissions;
using CyvaLio.Models.Commissions.Interfaces;
using CyvaLio.Styles;
using Xamarin.Forms;

namespace CyvaLio.ViewModels.Commissions
{
    /// <summary>
    /// The signed-in member's commissions: the current period's, still to be paid, then the paid
    /// ones; tapping one shows its bonuses.
    /// </summary>
    class CommissionsViewModel : ViewModelBase
    {
        bool _isDetailCommissionPresented;
        CommissionsDetailBonusModel _currentCommission;
        ObservableCollection<ICommission> _commissions = new ObservableCollection<ICommission>();

        public CommissionsViewModel(Page context) : base(context)
        {
            // A tapped item that is not an ICommission arrives as null, and OnTapped ignores it.
            TappedCommand = new Command(param => OnTapped(param as ICommission));
            FilterCommand = new Command(() => OnFilter());
            // This call is not awaited, so the constructor returns before the list arrives; the
            // Commissions setter later raises the change the page needs.
            LoadCommissions();
        }

        public ObservableCollection<ICommission> Commissions
        {
            get => _commissions;
            set
            {
                _commissions = value;
                OnPropertyChanged(nameof(Commissions));
            }
        }

        public CommissionsDetailBonusModel CurrentCommission
        {
            get => _currentCommission;
            set
            {
                _currentCommission = value;
                OnPropertyChanged(nameof(CurrentCommission));
            }
        }

        public bool IsDetailCommissionPresented
        {
            get => _isDetailCommissionPresented;
            set
            {
                _isDetailCommissionPresented = value;
                OnPropertyChanged(nameof(IsDetailCommissionPresented));
            }
        }

        public Command TappedCommand { get; }
        public Command FilterCommand { get; }

        async void LoadCommissions()
        {
            IsBusy = true;
            try
            {
                // The whole collection is replaced rather than filled, so the setter's change
                // notification switches the bound list to the new items.
                Commissions = new ObservableCollection<ICommission>(await App.DataService.GetCustomerCommissionsAsync(App.Identity.CustomerID));
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }
            // Reached on success and after the error alert alike, so a failure does not leave the
            // page busy.
            IsBusy = false;
        }

        /// <summary>
        /// A paid period's bonuses are loaded when it is tapped; the current one comes with them.
        /// </summary>
        async void OnTapped(ICommission commission)
        {
            if (commission == null)
            {
                return;
            }
            IsBusy = true;
            try
            {
                // Only a HistoricalCommission needs a server call for its bonuses; any other
                // commission already carries them in Bonuses.
                var paid = commission as HistoricalCommission;
                var bonuses = paid == null
                    ? commission.Bonuses
                    : await App.DataService.GetCustomerHistoricalCommissionBonusesAsync(App.Identity.CustomerID, paid.CommissionRunID);
                // Total rounds each bonus to two places before summing, using Math.Round's default
                // round-half-to-even rule, so a bonus of 2.125 adds 2.12. Rank is taken from
                // whichever of the two commission kinds applies, and it is null for any other
                // kind.
                CurrentCommission = new CommissionsDetailBonusModel
                {
                    Bonuses = bonuses.ToList<CommissionBonus>(),
                    Week = commission.Period.PeriodDescription,
                    EndDate = $"{commission.Period.EndDate:M/d/yyyy}",
                    IsPaid = paid != null,
                    Total = bonuses.Sum(b => Math.Round(b.Amount, 2)),
                    CurrencyCode = commission.CurrencyCode,
                    Rank = (paid?.PaidRank ?? (commission as RealTimeCommission)?.PaidRank)?.RankDescription,
                    PaidStatus = paid != null ? Labels.PaidStatus : Labels.PaidPendingStatus,
                    PaidStatusColor = paid != null ? Colors.ForegroundAccent : Color.Green
                };
                // Set after CurrentCommission so the detail is already filled when it is
                // presented.
                IsDetailCommissionPresented = true;
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }
            IsBusy = false;
        }

        async void OnFilter()
        {
            string dateAsc = $"{Labels.FilterDate} \u2191", dateDesc = $"{Labels.FilterDate} \u2193";
            var answer = await Alert.DisplayActionSheet(Labels.FilterTitle, Labels.Cancel, null, dateAsc, dateDesc);

            // Cancel, or any answer other than the two date options, yields null and leaves the
            // list untouched; otherwise the sorted copy replaces the collection.
            IEnumerable<ICommission> sorted =
                answer == dateAsc ? Commissions.OrderBy(c => c.Period.StartDate)
                : answer == dateDesc ? Commissions.OrderByDescending(c => c.Period.StartDate)
                : null;
            if (sorted != null)
            {
                Commissions = new ObservableCollection<ICommission>(sorted.ToList());
            }
        }
    }
}
