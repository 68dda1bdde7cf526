/*
 * Supplies the About settings screen with a fixed two-row list and one tap command. The first row
 * shows the app version taken from BuildInfo, and the second shows the developer name. Tapping any
 * row opens the same external web page.
 */
using System;
using System.Collections.Generic;
using CyvaLio.Localization.Resources;
using CyvaLio.Settings;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace CyvaLio.ViewModels.Settings
{
    public class AboutViewModel : ViewModelBase
    {
        private List<AboutModel> _aboutItems;
        public AboutViewModel(Page context) : base(context)
        {
            AboutItemTappedCommand = new Command(n => OnAboutItemTappedCommand(n));

            // The version subtitle joins the version name and number with a leading v and a dash
            // between them, so name 1.2 and number 34 give v1.2-34.
            AboutItems = new List<AboutModel>
            {
                new AboutModel{ Title = Labels.Version, Subtitle = $"v{BuildInfo.VersionName}-{BuildInfo.VersionNumber}" },
                new AboutModel{ Title = Labels.Developer, Subtitle = "Solnenia Office" }
            };

        }        

        public Command AboutItemTappedCommand { get; set; }
        /// <summary>
        /// The tapped item arrives as sender but is never read, so every row opens the same page.
        /// </summary>
        void OnAboutItemTappedCommand(object sender)
        {
            Device.OpenUri(new System.Uri("http://www.developer.example"));
        }

        public List<AboutModel> AboutItems
        {
            get { return _aboutItems; }
            set { 
                _aboutItems = value;
                OnPropertyChanged(nameof(AboutItems));
            }
        }

        async Task generateAbouts()
        {
            
        }
    }

    public class AboutModel
    {
        public string Title { get; set; }
        public string Subtitle { get; set; }
    }
}
