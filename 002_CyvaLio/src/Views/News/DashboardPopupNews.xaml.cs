/*
 * Code-behind for a Xamarin.Forms view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvaLio.Views.News
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardPopupNews : ContentView
    {
        public DashboardPopupNews()
        {
            // Builds the XAML-declared children, which named elements need before use.
            InitializeComponent();
        }
    }
}
