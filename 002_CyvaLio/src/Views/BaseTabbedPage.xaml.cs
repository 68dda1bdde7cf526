/*
 * Defines a tabbed page whose tabs and title bar content can be supplied through bindable
 * properties. Assigning Pages copies each navigation page in the new collection into Children.
 * Assigning NavigationBarView swaps the content of the TitleView layout, but only while the page
 * has a navigation bar. Both react only to the property being assigned, not to later changes
 * inside a collection or view.
 */
using System.Collections.ObjectModel;
using Solnenia_MobileApiModels.Shared;
using CyvaLio.Controls;
using CyvaLio.Exceptions;
using CyvaLio.Interfaces;
using CyvaLio.Services;
using CyvaLio.Styles;
using CyvaLio.ViewModels;
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvaLio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseTabbedPage : TabbedPage
    {
        public ObservableCollection<NavigationPage> Pages
        {
            get { return (ObservableCollection<NavigationPage>)GetValue(PagesProperty); }
            set { SetValue(PagesProperty, value); }
        }

        /// <summary>
        /// The binding is TwoWay by default. The handler adds only the pages present at assignment
        /// time, because items added to the same ObservableCollection later raise no property
        /// change and so do not become tabs. Pages already in Children are not removed, so
        /// assigning a second collection appends its pages after the first.
        /// </summary>
        public static readonly BindableProperty PagesProperty = BindableProperty.Create(
                                                                        propertyName: "Pages",
                                                                        returnType: typeof(ObservableCollection<NavigationPage>),
                                                                        declaringType: typeof(BaseTabbedPage),
                                                                        defaultValue: new ObservableCollection<NavigationPage>(),
                                                                        defaultBindingMode: BindingMode.TwoWay,
                                                                        propertyChanged: (s, o, n) => 
                                                                        {
                                                                            var parent = (s as TabbedPage);
                                                                            var pages = n as ObservableCollection<NavigationPage>;
                                                                            // A value that is not an ObservableCollection of
                                                                            // NavigationPage, or a sender that is not a
                                                                            // TabbedPage, is ignored.
                                                                            if (parent == null || pages == null)
                                                                                return;

                                                                            foreach (var page in pages)
                                                                                parent.Children.Add(page);

                                                                        });
        public BaseTabbedPage()
        {
            InitializeComponent();
        }

        public static readonly BindableProperty NavigationBarViewProperty = BindableProperty.Create(
                                                                        propertyName: "NavigationBarView",
                                                                        returnType: typeof(View),
                                                                        declaringType: typeof(BaseTabbedPage),
                                                                        defaultValue: null,
                                                                        defaultBindingMode: BindingMode.OneWay,
                                                                        propertyChanged: (s, o, n) =>
                                                                        {
                                                                            // Returns early for a null or non-View value, so
                                                                            // clearing the property leaves the last view in
                                                                            // place. It also returns when the page's
                                                                            // HasNavigationBar attached value is false, so the
                                                                            // view is not placed at all.
                                                                            if (s == null || n == null || (n as View) == null || !NavigationPage.GetHasNavigationBar(s as BaseTabbedPage))
                                                                                return;

                                                                            (s as BaseTabbedPage).TitleView.Children.Clear();
                                                                            (s as BaseTabbedPage).TitleView.HorizontalOptions = LayoutOptions.FillAndExpand;
                                                                            (s as BaseTabbedPage).TitleView.BackgroundColor = Color.White;
                                                                            (s as BaseTabbedPage).TitleView.Children.Add((View)n);
                                                                        });

        /// <summary>
        /// Setting this replaces whatever TitleView held with the single given view, stretched to
        /// fill and on a white background.
        /// </summary>
        public View NavigationBarView
        {
            get { return (View)GetValue(NavigationBarViewProperty); }
            set { SetValue(NavigationBarViewProperty, value); }
        }

    }
}
