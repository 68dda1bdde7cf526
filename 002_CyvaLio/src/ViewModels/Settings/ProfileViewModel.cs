/*
 * Exposes UserData, a SettingsProfileModel that the constructor sets to a new empty instance;
 * replacing it raises a change notification.
 */
using CyvaLio.Models;
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using CyvaLio.Services.Models.User;
using CyvaLio.Services;

namespace CyvaLio.ViewModels.Settings
{
    public class ProfileViewModel : ViewModelBase
    {
        public SettingsProfileModel UserData
        {
            get { return _userData; }
            set
            {
                _userData = value;
                OnPropertyChanged(nameof(UserData));
            }
        }
        private SettingsProfileModel _userData;

        private async void GetProfileData()
        {
        }


        public ProfileViewModel(Page context) : base(context)
        {
            UserData = new SettingsProfileModel();
        }
    }
}
