/*
 * Loads customer wall entries from the mobile API, rewrites each English server text into a
 * localized sentence and exposes the results as a bindable list. The constructor fetches at once,
 * LoadMoreCommand repeats the same fetch, and CustomerSelectedCommand opens the profile of the
 * customer whose id is held in Field3. Customer id 0 or the signed-in customer's own id loads the
 * customer's own wall; any other id loads that downline customer's wall. The rewriting finds names
 * and details at fixed offsets from known phrases, and customers outside America do not see
 * "Achievers" entries.
 */
using Solnenia_MobileApiModels.ResponseModels;
using CyvaLio.Utilities;
using CyvaLio.Views.Profile;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace CyvaLio.ViewModels
{
    class CustomerWallViewModel : ViewModelBase
    {
        #region Binding Properties

        private ObservableCollection<CustomerWallItemReply> _customerWallList;

        public Command CustomerSelectedCommand { get; set; }
        /// <summary>
        /// Field3 is parsed as the customer id; text that is not a number leaves 0, and nothing
        /// opens.
        /// </summary>
        private async void OnCustomerSelected(object item)
        {
            var cwReply = item as CustomerWallItemReply;
            if(cwReply != null)
            {
                var customerID = 0;
                int.TryParse(cwReply.Field3, out customerID);
                if (customerID == 0) { return; }
                await Navigation.PushAsync(new ProfileView(customerID));
            }
        }


        #endregion

        #region Binded Properties

        public ObservableCollection<CustomerWallItemReply> CustomerWallList { get => _customerWallList; set { _customerWallList = value; OnPropertyChanged("CustomerWallList"); } }

        #endregion

        public CustomerWallViewModel(Page context, int customerId = 0) : base(context)
        {
            CustomerWallList = new ObservableCollection<CustomerWallItemReply>();
            // LoadMore calls the same fetch again; the server sends the whole wall each time, so it
            // replaces the list.
            LoadMoreCommand = new Command(() => GetCustomerWallData(customerId));
            CustomerSelectedCommand = new Command((object param) => OnCustomerSelected(param));
            GetCustomerWallData(customerId);
        }
        public Command LoadMoreCommand { get; set; }

        /// <summary>
        /// Fetches the wall, rewrites the texts in place, then refills CustomerWallList. Any
        /// exception, parsing errors included, goes to SetDataError, and the list is then left as
        /// it was before the call.
        /// </summary>
        async void GetCustomerWallData(int customerId)
        {
            IsBusy = true;
            try
            {
                List<CustomerWallItemReply> items;
                // Reads App.Identity, so a signed-in session is needed before the view model is
                // created.
                if(customerId == 0 || customerId == App.Identity.CustomerID)
                {
                    items = (await App.MobileApi.CustomerService.GetCustomerWallItems()).CustomerWallItems.ToList();
                }
                else
                {
                    items = (await App.MobileApi.CustomerService.GetCustomerWallDownlineItems(customerId)).CustomerWallItems.ToList();
                }
               
                foreach (var item in items)
                {
                    // The three flags are tested on the upper-cased original text before any
                    // branch rewrites it.
                    var hasPlaced = item.Text.ToUpper().Contains("HAS PLACED");
                    var hasRankAdvanced = item.Text.ToUpper().Contains("HAS RANK ADVANCED");
                    var hasJoined = item.Text.ToUpper().Contains("WHO HAS JOINED");

                    if (hasPlaced)
                    {
                        // The name is everything before the space that comes before "HAS PLACED".
                        var nameEnd = item.Text.ToUpper().IndexOf("HAS PLACED") - 1;
                        var name = item.Text.Substring(0, nameEnd);

                        if (item.Text.ToUpper().Contains("SHOPPING CART") || item.Text.ToUpper().Contains("INTRANET") || item.Text.ToUpper().Contains("TRANSFER") || item.Text.ToUpper().Contains("RECURRING"))
                        {
                            // The order type runs from 17 characters past the start of "HAS
                            // PLACED" up to the character before the next "ORDER".
                            var startIndex = item.Text.ToUpper().IndexOf("HAS PLACED") + 17;
                            var endIndex = item.Text.ToUpper().IndexOf("ORDER", startIndex) - 1;
                            var orderType = item.Text.Substring(startIndex, endIndex - startIndex);
                            // Any other type, including text matched only through "INTRANET", gets
                            // the phone format.
                            if (orderType.ToUpper() == "SHOPPING CART")
                            {
                                item.Text = string.Format(Localization.Resources.Labels.CustomerWallShoppingCartFormat, name);
                            }
                            else if (orderType.ToUpper() == "PV BV TRANSFER")
                            {
                                item.Text = string.Format(Localization.Resources.Labels.CustomerWallPVTransferFormat, name);
                            }
                            else if (orderType.ToUpper() == "RECURRING")
                            {
                                item.Text = string.Format(Localization.Resources.Labels.CustomerWallRecurringFormat, name);
                            }
                            else
                            {
                                item.Text = string.Format(Localization.Resources.Labels.CustomerWallPhoneFormat, name);
                            }
                        }
                        else
                        {
                            // Orders that name none of the four keywords get the generic order
                            // format.
                            item.Text = string.Format(Localization.Resources.Labels.CustomerWallOrderFormat, name);
                        }

                    }

                    if (hasRankAdvanced)
                    {
                        var nameEnd = item.Text.ToUpper().IndexOf("HAS RANK") - 1;
                        // 21 skips "HAS RANK ADVANCED TO " so the rank begins at the next
                        // character; the rank ends one character before the "UNDER" that follows it.
                        var rankStart = item.Text.ToUpper().IndexOf("HAS RANK") + 21;
                        // Example: "NAME HAS RANK ADVANCED TO GOLD UNDER …" gives nameEnd 4, so
                        // the name is "NAME"; rankStart is 26 and "UNDER" is at 31, so rankEnd is
                        // 30 and the rank is "GOLD".
                        var rankEnd = item.Text.ToUpper().IndexOf("UNDER", rankStart) - 1;
                        var name = item.Text.Substring(0, nameEnd);
                        var rank = item.Text.Substring(rankStart, rankEnd - rankStart);
                        item.Text = string.Format(Localization.Resources.Labels.CustomerWallRankAdvanceFormat, name, rank);
                    }
                    if (hasJoined)
                    {
                        // Example: "NAME IS A DISTRIBUTOR WHO HAS JOINED" finds " IS A " at 4, so
                        // the name is "NAME"; typeStart is 10 and "WHO HAS" is at 22, so typeEnd
                        // is 21 and the type is "DISTRIBUTOR".
                        var nameEnd = item.Text.ToUpper().IndexOf(" IS A ");
                        // 6 skips " IS A " so the customer type begins at the next character.
                        var typeStart = item.Text.ToUpper().IndexOf(" IS A ") + 6;
                        var typeEnd = item.Text.ToUpper().IndexOf("WHO HAS") - 1;

                        var name = item.Text.Substring(0, nameEnd);
                        var type = item.Text.Substring(typeStart, typeEnd - typeStart);

                        // Distributor stays Distributor; any other type becomes Club Member for
                        // America customers and Retail Customer for everyone else.
                        type = IdentityExtensions.IsAmericaCustomer(App.Identity)
                            ? (type.ToUpper() == "DISTRIBUTOR" ? "Distributor" : "Club Member")
                            : (type.ToUpper() == "DISTRIBUTOR" ? "Distributor" : "Retail Customer");

                        item.Text = string.Format(Localization.Resources.Labels.CustomerWallSignupFormat, name, type);

                    }
                }

                // Customers outside America have entries whose Field1 is "Achievers" skipped; all
                // other entries are added in server order.
                var isLatinAmerica = !IdentityExtensions.IsAmericaCustomer(App.Identity);
                CustomerWallList.Clear();
                items.ForEach((e) =>
                {
                    if (isLatinAmerica && e.Field1 == "Achievers")
                        return;
                    CustomerWallList.Add(e);
                });
            }
            catch (Exception e)
            {
                await SetDataError(e);
            }
            // Reached after a failure too, once its alert is answered, so the busy flag is always
            // cleared.
            IsBusy = false;
        }
    }
}
