/*
 * Holds one customer's rank and score figures, contact details and two Xamarin.Forms commands, so
 * each entry carries its own call and view-profile actions.
 */
using CyvaLio.Settings.Lookups;
using CyvaLio.Utilities;
using CyvaLio.Services.Api;
using CyvaLio.Services.PopupNotifications;
using Xamarin.Forms;

namespace CyvaLio.Models
{
    public class CustomerRankScore
    {
        /// <summary>
        /// Starts as a Rank with RankID 1, so it is never null until replaced; it is separate from
        /// the RankID property below, and nothing here keeps the two in step.
        /// </summary>
        public Rank Rank { get; set; } = new Rank { RankID = 1 };
        public CustomerRankScore()
        {
        }

        public string ImageSource { get; set; }
        public int CustomerID { get; set; }
        public int RankID { get; set; }
        public string RankDescription { get; set; }
        public decimal RankScore { get; set; }
        public decimal TotalScore { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Company { get; set; }
        public string Phone { get; set; }
        public string Phone2 { get; set; }
        public string MobilePhone { get; set; }
        public string Email { get; set; }
        public string DisplayName { get; set; }
        public int NextRankID { get; set; }
        public string NextRankDescription { get; set; }
        public string StepUpMonth { get; set; }
        public Command CallCustomer { get; set; }
        public Command ViewCustomerProfile { get; set; }
    }
}
