using CyvaLio.ViewModels.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvaLio.Views.News
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsViewNew : ContentPage
    {
        public NewsViewNew(int newsId = 0)
        {
            InitializeComponent();

            BindingContext = new ViewModels.NewsViewModel(this, newsId);

            // Restyles this page when display settings send "ForceRefresh".
            MessagingCenter.Subscribe<ManageDisplayViewModel>(this, "ForceRefresh", (sender) =>
            {
                App.UpdatePageStyle(this, GetType());
            }, null);
        }

        protected override bool OnBackButtonPressed()
        {
            if (!(BindingContext is ViewModels.NewsViewModel viewModel)) return true;
            if (!viewModel.IsHeaderEnabled) return base.OnBackButtonPressed();

            // With the item open, back only clears IsHeaderEnabled, which hides the banner and
            // web view; with no item open, back leaves the page.
            viewModel.IsHeaderEnabled = false;

            return true;
        }
    }
}
