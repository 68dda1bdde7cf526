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

            // Consumes every back press: with the item open, clearing IsHeaderEnabled hides the
            // banner and web view; the page itself is never popped here.
            viewModel.IsHeaderEnabled = false;

            return true;
        }
    }
}
