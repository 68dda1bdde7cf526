/*
 * Describes one tappable contact row: title, subtitle, left and right icons, and its command.
 */
using System;
using Xamarin.Forms;

namespace CyvaLio.Models
{
    public class LeadContactDetailsModel
    {
        public Command Action { get; set; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string LIcon { get; set; }
        public string RIcon { get; set; }
    }
}
