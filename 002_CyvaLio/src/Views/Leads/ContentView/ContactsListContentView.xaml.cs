/*
 * Code-behind for a Xamarin.Forms content view whose layout is defined entirely in XAML, compiled
 * at build time.
 */
using CyvaLio.Views.Leads.Cell;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvaLio.Views.Leads.ContentView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactsListContentView : Xamarin.Forms.ContentView
    {
        public ContactsListContentView()
        {
            // Builds the view's elements from the XAML, so it must run before any of them are
            // used.
            InitializeComponent();
        }
    }
}
