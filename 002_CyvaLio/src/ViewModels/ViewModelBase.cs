using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using CyvaLio.Localization.Resources;
using Xamarin.Forms;

namespace CyvaLio.ViewModels
{
    /// <summary>
    /// The base of the view models: the page they serve, which also shows their alerts and
    /// navigates for them, the busy flag, and a back command that pops that page.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        protected Page context;
        bool _isBusy;

        public ViewModelBase(Page context)
        {
            this.context = context;
            BackCommand = new Command(async () => await Navigation.PopAsync());
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Page Alert => context;

        public INavigation Navigation => context.Navigation;

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;
                OnPropertyChanged();
            }
        }

        public Command BackCommand { get; set; }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Tells the user that their data could not be loaded or saved, and logs why.
        /// </summary>
        protected Task SetDataError(Exception e)
        {
            Console.WriteLine(e);
            return Alert.DisplayAlert(Labels.Alert_GenericErrorTitle, Labels.Alert_GenericErrorMessage, Labels.OK);
        }
    }
}
