/*
 * Builds the side-menu and page-header controls. NavigationListItem describes a menu entry with an
 * id and a page factory. IconLabel lays out an icon-and-text row that runs an action on tap, and
 * IconLabelNav passes its item to App.NavigatePage and tracks its highlight through
 * "NavItemUpdate" messages. GenericGridSection shows a small title over a value, with an icon that
 * hands the section to IconCommand. TitleBannerComponent shows a back-arrow banner and toggles two
 * assigned views by IsBannerPresented.
 */
using System;
using System.Windows.Input;
using CyvaLio.Styles;
using Xamarin.Forms;

namespace CyvaLio.Controls
{
    /// <summary>
    /// An entry of the side menu: the page it opens, built when it is opened.
    /// </summary>
    public class NavigationListItem
    {
        public NavigationListItem()
        {
        }

        public NavigationListItem(string name, FileImageSource icon, Func<Page> page)
        {
            Name = name;
            Icon = icon;
            Page = page;
        }

        /// <summary>
        /// A new Guid per instance, made at construction, so two items with the same Name still
        /// differ. IconLabelNav compares this id with the one in each "NavItemUpdate" message.
        /// </summary>
        public Guid Id { get; } = Guid.NewGuid();
        public string Name { get; set; }
        public FileImageSource Icon { get; set; }
        public Func<Page> Page { get; set; }
    }

    /// <summary>
    /// A menu row: an icon and a text, doing its action when tapped.
    /// </summary>
    public class IconLabel : ContentView
    {
        protected readonly SvgIconButton Icon;
        protected readonly LabelDarkPrimary Label;

        public IconLabel(FileImageSource icon, string text, Func<Page> action)
        {
            // InputTransparent lets taps on the icon fall through to the row's tap recognizer, so
            // tapping the icon runs the same action as tapping the text.
            Icon = new SvgIconButton
            {
                Source = icon,
                WidthRequest = Layouts.IconSize,
                HeightRequest = Layouts.IconSize,
                ColorToOverride = "#000000",
                OverrideColor = Colors.NavIconsColor,
                InputTransparent = true
            };
            Label = new LabelDarkPrimary(text) { VerticalOptions = LayoutOptions.Center };
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(Layouts.Margin, Layouts.PaddingVertical),
                Spacing = Layouts.Margin,
                Children = { Icon, Label }
            };
            var tap = new TapGestureRecognizer();
            // The page the action returns is discarded, and a null action makes the tap do
            // nothing.
            tap.Tapped += (s, e) => action?.Invoke();
            GestureRecognizers.Add(tap);
        }
    }

    /// <summary>
    /// A menu row that opens its item through App.NavigatePage. It is highlighted while its item
    /// is the last one opened, as told by "NavItemUpdate".
    /// </summary>
    public class IconLabelNav : IconLabel
    {
        bool _isSelected;

        /// <summary>
        /// The lambda satisfies Func&lt;Page&gt; by returning null after navigating; IconLabel
        /// ignores the result, so the null is never used.
        /// </summary>
        public IconLabelNav(NavigationListItem item) : base(item.Icon, item.Name, () => { App.NavigatePage(item); return null; })
        {
            Item = item;
            // Every message sets IsSelected, true only on the row whose item id matches, so one
            // message selects one row and clears the rest. MessagingCenter delivers only to an
            // Application sender with a Guid argument.
            MessagingCenter.Subscribe<Application, Guid>(this, "NavItemUpdate", (sender, id) => IsSelected = id == item.Id);
            // _isSelected is already false, but the setter must run once to paint the unselected
            // colours onto the background and label.
            IsSelected = false;
        }

        public NavigationListItem Item { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                BackgroundColor = value ? Colors.IconTappedBackColor : Color.Transparent;
                Label.TextColor = value ? Colors.ForegroundAccent : Colors.TextDarkPrimary;
            }
        }
    }

    /// <summary>
    /// A titled value with an icon; tapping the icon runs IconCommand with the section itself.
    /// </summary>
    public class GenericGridSection : ContentView
    {
        /// <summary>
        /// The callbacks copy Title and Subtitle straight into the labels. A bindable property's
        /// callback runs only on a change of value, so the null default leaves the labels empty.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(GenericGridSection),
            propertyChanged: (b, o, n) => ((GenericGridSection)b)._title.Text = (string)n);
        public static readonly BindableProperty SubtitleProperty = BindableProperty.Create(nameof(Subtitle), typeof(string), typeof(GenericGridSection),
            propertyChanged: (b, o, n) => ((GenericGridSection)b)._subtitle.Text = (string)n);
        public static readonly BindableProperty IconCommandProperty = BindableProperty.Create(nameof(IconCommand), typeof(ICommand), typeof(GenericGridSection));

        /// <summary>
        /// The title uses the small secondary label and sits above the subtitle, which uses the
        /// medium primary label.
        /// </summary>
        readonly LabelDarkSecondary _title = new LabelDarkSecondary();
        readonly LabelDarkPrimary _subtitle = new LabelDarkPrimary();
        readonly SvgIconButton _icon = new SvgIconButton
        {
            WidthRequest = Layouts.IconSize,
            HeightRequest = Layouts.IconSize,
            VerticalOptions = LayoutOptions.Center,
            ColorToOverride = "#000000",
            OverrideColor = Colors.IconColor
        };

        public GenericGridSection()
        {
            // IconCommand is read at tap time, so a command bound after construction still runs.
            // It receives the section itself, so one handler can serve several sections; its
            // CanExecute is not consulted.
            _icon.ClickCommand = new Command(() => IconCommand?.Execute(this));
            var grid = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Auto } },
                RowSpacing = 0
            };
            grid.Children.Add(_title, 0, 0);
            grid.Children.Add(_subtitle, 0, 1);
            grid.Children.Add(_icon, 1, 0);
            Grid.SetRowSpan(_icon, 2);
            Content = grid;
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string Subtitle
        {
            get => (string)GetValue(SubtitleProperty);
            set => SetValue(SubtitleProperty, value);
        }

        public ICommand IconCommand
        {
            get => (ICommand)GetValue(IconCommandProperty);
            set => SetValue(IconCommandProperty, value);
        }

        /// <summary>
        /// A plain pass-through to the icon, not a bindable property, so it cannot be the target of
        /// a binding.
        /// </summary>
        public ImageSource Source
        {
            get => _icon.Source;
            set => _icon.Source = value;
        }
    }

    /// <summary>
    /// Switches a page between its MainView and its DetailView. While IsBannerPresented is on, the
    /// detail shows under a banner with Title and Subtitle; the banner's back arrow turns it off.
    /// </summary>
    public class TitleBannerComponent : ContentView
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(TitleBannerComponent),
            propertyChanged: (b, o, n) => ((TitleBannerComponent)b)._title.Text = (string)n);
        public static readonly BindableProperty SubtitleProperty = BindableProperty.Create(nameof(Subtitle), typeof(string), typeof(TitleBannerComponent),
            propertyChanged: (b, o, n) => ((TitleBannerComponent)b)._subtitle.Text = (string)n);
        /// <summary>
        /// TwoWay by default, so when the back arrow sets it to false the change flows back to a
        /// bound source.
        /// </summary>
        public static readonly BindableProperty IsBannerPresentedProperty = BindableProperty.Create(nameof(IsBannerPresented), typeof(bool), typeof(TitleBannerComponent), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((TitleBannerComponent)b).Present());

        readonly LabelDarkPrimary _title = new LabelDarkPrimary { FontAttributes = FontAttributes.Bold };
        readonly LabelDarkSecondary _subtitle = new LabelDarkSecondary();
        /// <summary>
        /// Neither view is placed in Content, which holds only the banner; the component only
        /// toggles views that live elsewhere on the page.
        /// </summary>
        View _mainView;
        View _detailView;

        public TitleBannerComponent()
        {
            var back = new SvgIconButton
            {
                Source = Icons.CircleLeft,
                WidthRequest = Layouts.IconSize,
                HeightRequest = Layouts.IconSize,
                VerticalOptions = LayoutOptions.Center,
                ColorToOverride = "#000000",
                OverrideColor = Colors.IconColor,
                ClickCommand = new Command(() => IsBannerPresented = false)
            };
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = Layouts.Padding,
                BackgroundColor = Colors.CommonCellBackground,
                Children = { back, new StackLayout { Spacing = 0, Children = { _title, _subtitle } } }
            };
            // Applies the initial state: with the flag false, the banner hides itself.
            Present();
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string Subtitle
        {
            get => (string)GetValue(SubtitleProperty);
            set => SetValue(SubtitleProperty, value);
        }

        public bool IsBannerPresented
        {
            get => (bool)GetValue(IsBannerPresentedProperty);
            set => SetValue(IsBannerPresentedProperty, value);
        }

        public View MainView
        {
            get => _mainView;
            set
            {
                _mainView = value;
                // Assigning a view later applies the current state to it at once, so the order of
                // assignments does not matter.
                Present();
            }
        }

        public View DetailView
        {
            get => _detailView;
            set
            {
                _detailView = value;
                Present();
            }
        }

        /// <summary>
        /// Example: with IsBannerPresented true, the banner shows, MainView hides and DetailView
        /// shows enabled at full opacity. After the back arrow sets it false, the banner and detail
        /// hide and MainView shows again. A replaced view keeps the state it last received.
        /// </summary>
        void Present()
        {
            var presented = IsBannerPresented;
            IsVisible = presented;
            if (_mainView != null)
            {
                _mainView.IsVisible = !presented;
            }
            if (_detailView != null)
            {
                _detailView.IsVisible = presented;
                _detailView.IsEnabled = presented;
                _detailView.Opacity = presented ? 1 : 0;
            }
        }
    }
}
