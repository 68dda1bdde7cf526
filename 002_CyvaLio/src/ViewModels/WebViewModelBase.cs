/*
 * Serves as a base view model for pages that host a web view: it supplies a title or navigation
 * bar and wires up the page's WebView once that view appears. The constructor builds
 * NavigationContent from the title and the hasNavigationControls flag and rebuilds it whenever a
 * ManageDisplayViewModel sends "ForceRefresh". It also stores the start URL and the JavaScript and
 * file transfer flags. OnAppearing captures the WebView passed in by the page and applies those
 * flags. The back, forward and home buttons then act on that stored view, so they depend on
 * OnAppearing having run first. Subclasses can override OnAppearing and OnDisappearing.
 */
using CyvaLio.Controls;
using CyvaLio.Extensions;
using CyvaLio.Globalization;
using CyvaLio.Styles;
using CyvaLio.ViewModels.Profile;
using CyvaLio.ViewModels.Settings;
using CyvaLio.Views;
using CyvaLio.Views.Common;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;

namespace CyvaLio.ViewModels
{
    public class WebViewModelBase : ViewModelBase
    {
        #region Controls

        public Command AppearingCommand { get; set; }
        public Command DisappearingCommand { get; set; }
        /// <summary>
        /// Set only by OnAppearing and read by the navigation helpers.
        /// </summary>
        public WebView wb { get; set; }

        #endregion

        #region Binding Properties

        private View _navigationContent;

        public View NavigationContent
        {
            get
            {
                return _navigationContent;
            }
            set
            {
                _navigationContent = value;
                OnPropertyChanged("NavigationContent");
            }
        }

        private string _webContent;

        /// <summary>
        /// An unset or empty value reads back as a fixed fallback string, so the getter never
        /// returns null or empty.
        /// </summary>
        public string WebContent
        {
            get
            {
                return string.IsNullOrEmpty(_webContent) ? "https://www" : _webContent;
            }
            set
            {
                _webContent = value;
                OnPropertyChanged("WebContent");
            }
        }

        #endregion

        #region Local Properties

        private bool _enableJS;
        private bool _enableTransferFiles;

        #endregion

        #region Constructors
        /// <summary>
        /// url defaults to an empty string, which the WebContent getter then turns into the
        /// fallback.
        /// </summary>
        public WebViewModelBase(Page context, string title, bool hasNavigationControls = false, string url = "", bool enableJS = false, bool enableTransferFiles = false) : base(context)
        {
            SelectNavigationDisplay(title, hasNavigationControls);

            // The callback reuses the title and flag captured here, so each refresh rebuilds the
            // same kind of bar with the same text.
            MessagingCenter.Subscribe<ManageDisplayViewModel>(this, "ForceRefresh", (sender) =>
            {
                SelectNavigationDisplay(title, hasNavigationControls);
            });

            AppearingCommand = new Command((param) =>
            {
                OnAppearing(param as WebView);
            });

            DisappearingCommand = new Command(() =>
            {
                OnDisappearing();
            });

            // Only a null url is skipped; an empty one is still assigned and then read back as the
            // fallback.
            if (url != null)
            {
                WebContent = url;
            }

            _enableJS = enableJS;
            _enableTransferFiles = enableTransferFiles;
        }

        #endregion

        #region Lifecycle Methods
        /// <summary>
        /// The Id check means the flags are applied once per WebView instance: a repeat appearance
        /// of the same view leaves wb as it is, while a different view replaces it. Both flags
        /// expect the view to be a CustomWebView.
        /// </summary>
        protected virtual void OnAppearing(WebView reference)
        {
            if (reference != null)
            {
                if (wb == null || wb.Id != reference.Id)
                {
                    wb = reference;

                    if (_enableJS)
                    {
                        var customControl = wb as CustomWebView;

                        customControl.EnableJavaScript = true;
                    }
                    if (_enableTransferFiles)
                    {
                        var customControl = wb as CustomWebView;

                        customControl.EnableTransferFiles = true;
                    }
                }
            }
        }

        protected virtual void OnDisappearing()
        {  
            
        }
        #endregion

        #region UI Helper Methods
        /// <summary>
        /// Chooses between the full bar with home, back and forward buttons and a plain title
        /// label; either way NavigationContent is replaced.
        /// </summary>
        void SelectNavigationDisplay(string title, bool hasNavigationControls)
        {
            if (hasNavigationControls)
            {
                CreateNavigationControls(title);
            }
            else
            {
                CreateTitleControl(title);
            }
        }

        /// <summary>
        /// All four children share one Grid cell and are placed only by their alignment and
        /// margins. The title label is shifted 25 units left, and tapping it runs BackCommand.
        /// </summary>
        protected void CreateNavigationControls(string title)
        {
            var content = new Label()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Text = title,
                TranslationX = -25,
                TextColor = Colors.ForegroundAccent,
                FontSize = Fonts.TitleViewFontSize
            };

            var titleClick = new TapGestureRecognizer();
            titleClick.Command = BackCommand;
            content.GestureRecognizers.Add(titleClick);

            var next = new SvgIconButton()
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, Layouts.Margin, 0),
                Source = Icons.CircleRight,
                WidthRequest = 25,
                HeightRequest = 25,
                ColorToOverride = "#000000",
                OverrideColor = Colors.IconColor,
                ClickCommand = new Command(() =>
                {
                    GoForward();
                })
            };

            // Its right margin is twice the layout margin plus next's, which puts it further from
            // the right edge than next: with a layout margin of 10, next has a right margin of 10
            // and previous has 30.
            var previous = new SvgIconButton()
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, (Layouts.Margin * 2) + next.Margin.Right, 0),
                Source = Icons.CircleLeft,
                WidthRequest = 25,
                HeightRequest = 25,
                ColorToOverride = "#000000",
                OverrideColor = Colors.IconColor,
                ClickCommand = new Command(() =>
                {
                    GoBack();
                })
            };

            // Aligned to the start of the shared cell, so home sits at the left while back and
            // forward sit at the right.
            var home = new SvgIconButton()
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, Layouts.Margin, 0),
                Source = Icons.Home,
                WidthRequest = 25,
                HeightRequest = 25,
                ColorToOverride = "#000000",
                OverrideColor = Colors.IconColor,
                ClickCommand = new Command(() =>
                {
                    GoHome();
                })
            };

            var toolbars = new StackLayout()
            {
                Margin = 0,
                Padding = 0,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Grid
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        Margin = 0,
                        Padding = 0,
                        Children =
                        {
                            home,
                            content,
                            previous,
                            next
                        }
                    }
                }
            };

            NavigationContent = toolbars;
            OnPropertyChanged("NavigationContent");
        }

        protected void CreateTitleControl(string title)
        {
            // Centered on iOS and start-aligned on other platforms; tapping it also runs
            // BackCommand.
            var content = new Label()
            {
                HorizontalOptions = Device.RuntimePlatform == Device.iOS ? LayoutOptions.CenterAndExpand : LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Text = title,
                TextColor = Colors.TextBarTitle,
                FontSize = Fonts.TitleViewFontSize
            };

            var titleClick = new TapGestureRecognizer();
            titleClick.Command = BackCommand;
            content.GestureRecognizers.Add(titleClick);

            var toolbars = new Grid()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = 0,
                Padding = 0,
                Children =
                {
                    content
                }
            };

            NavigationContent = toolbars;
            OnPropertyChanged("NavigationContent");
        }

        /// <summary>
        /// Builds a popup that slides in and out on the right, holding home, back and forward
        /// buttons in a frame with 55 units of top and bottom margin, and pushes it onto the popup
        /// stack.
        /// </summary>
        async void DisplayWebControlsPopup()
        {
            var popup = new PopupPage();

            popup.Animation = new MoveAnimation
            {
                PositionIn = MoveAnimationOptions.Right,
                PositionOut = MoveAnimationOptions.Right,
                DurationIn = 300,
                DurationOut = 200,
                EasingIn = Easing.SinIn
            };

            var previous = new SvgIconButton()
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, Layouts.Margin, 0),
                Source = Icons.CircleLeft,
                WidthRequest = 25,
                HeightRequest = 25,
                ColorToOverride = "#000000",
                OverrideColor = Colors.IconColor,
                ClickCommand = new Command(() =>
                {
                    GoBack();
                })
            };

            var next = new SvgIconButton()
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, Layouts.Margin, 0),
                Source = Icons.CircleRight,
                WidthRequest = 25,
                HeightRequest = 25,
                ColorToOverride = "#000000",
                OverrideColor = Colors.IconColor,
                ClickCommand = new Command(() =>
                {
                    GoForward();
                })
            };

            var home = new SvgIconButton()
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, Layouts.Margin, 0),
                Source = Icons.Home,
                WidthRequest = 25,
                HeightRequest = 25,
                ColorToOverride = "#000000",
                OverrideColor = Colors.IconColor,
                ClickCommand = new Command(() =>
                {
                    GoHome();
                })
            };

            Frame frame = new Frame()
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(0, 55),
                Padding = new Thickness((Layouts.Margin * 2), Layouts.Margin),
                BackgroundColor = Colors.CommonCellBackground,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = Layouts.Margin,
                    Children =
                    {
                        home,
                        previous,
                        next
                    }
                }
            };

            popup.Content = frame;

            await Navigation.PushPopupAsync(popup);
        }

        /// <summary>
        /// Does nothing until a WebView has been captured, or when its history has no earlier page.
        /// </summary>
        void GoBack()
        {
            if (wb != null)
            {
                if (wb.CanGoBack)
                {
                    wb.GoBack();
                }
            }
        }

        /// <summary>
        /// Likewise does nothing without a captured view or a later page in its history.
        /// </summary>
        void GoForward()
        {
            if (wb != null)
            {
                if (wb.CanGoForward)
                {
                    wb.GoForward();
                }
            }
        }

        /// <summary>
        /// Reloads WebContent into the stored WebView; unlike GoBack and GoForward, there is no null
        /// check on wb.
        /// </summary>
        async void GoHome()
        {
            // Assigning a new UrlWebViewSource loads WebContent, which is either the start URL or
            // the fallback.
            wb.Source = new UrlWebViewSource { Url = WebContent };
        }
        #endregion
    }
}
