/*
 * Defines a framed rank row whose grid shows a badge icon and the rank title on top, a progress
 * bar and a percentage below, and a divider at the bottom, all bound to the row's data. Two nested
 * subclasses round the frame's top or bottom corners for the first and last rows, and the bottom
 * one also drops the divider and adds spacing. A nested converter turns the row's IsCompleted flag
 * into the badge colour.
 */
using Solnenia_MobileApiModels.Rank;
using CyvaLio.Controls;
using CyvaLio.Styles;
using FFImageLoading.Forms;
using System;
using System.Globalization;
using Xamarin.Forms;
using ProgressBar = CyvaLio.Controls.ProgressBar;

namespace CyvaLio.Views.Ranks.Cell
{
    public class RankListCell : ViewCell
    {
        /// <summary>
        /// The parts are public properties so the nested subclasses can adjust the frame and
        /// divider after the base constructor has built them.
        /// </summary>
        public Label Title { get; set; }
        public Label RightPercentage { get; set; }
        public SvgIconButton IconLeft { get; set; }
        public ProgressBar Progress { get; set; }
        public Grid MainGrid { get; set; }
        public CustomFrame MainFrame { get; set; }
        public Divider Divider { get; set; }

        public RankListCell()
        {
            // One size value drives both the requested and minimum width and height, so the badge
            // stays a fixed 15 by 15.
            var size = 15;

            // Rank badge icon
            IconLeft = new SvgIconButton()
            {
                WidthRequest = size,
                HeightRequest = size,
                MinimumHeightRequest = size,
                MinimumWidthRequest = size,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(Layouts.Padding.Left, Layouts.Padding.Top, 0, 0),
                DownsampleToViewSize = true,
            };

            // Progress bar
            Progress = new ProgressBar()
            {
                AnimLength = 1500,
                ProgressColor = Colors.ForegroundAccent,
                EmptyColor = Colors.ForegroundAccentBack,
                HeightRequest = 3,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(Layouts.Padding.Left, 0, 0, 0)
            };

            // Right information Label
            RightPercentage = new LabelDarkPrimary
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 0, Layouts.Padding.Right, 0)
            };

            // Rank title label
            Title = new LabelDarkPrimary()
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, Layouts.Padding.Top, 0, 0)
            };

            // Divider at the bottom of the cell
            Divider = new Divider()
            {
                Margin = new Thickness(0, Layouts.Padding.Top, 0, 0),
            };

            // Container
            MainGrid = new Grid()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                ColumnSpacing = Layouts.Padding.Left
            };

            // The three equal star rows hold the icon and title, then the progress bar and
            // percentage, then the divider.
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // The middle column is sized to its content; the two outer star columns share the
            // remaining width.
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // The arguments are left, right, top and bottom, with right and bottom exclusive, so
            // this puts the icon in column 0, row 0.
            MainGrid.Children.Add(IconLeft, 0, 1, 0, 1);
            MainGrid.Children.Add(Title, 1, 2, 0, 1);
            // The progress bar spans columns 0 and 1 of the second row, leaving column 2 for the
            // percentage.
            MainGrid.Children.Add(Progress, 0, 2, 1, 2);
            MainGrid.Children.Add(RightPercentage, 2, 3, 1, 2);
            // The divider spans all three columns in the last row.
            MainGrid.Children.Add(Divider, 0, 3, 2, 3);

            MainFrame = new CustomFrame()
            {
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Colors.CommonCellBackground,
                Margin = new Thickness(Layouts.Margin, 0),
                Content = MainGrid,
            };

            View = MainFrame;

            IconLeft.SetBinding(CachedImage.SourceProperty, "Badge");
            IconLeft.ColorToOverride = "#000000";
            // True maps to RankIconCompletedColor and false to RankIconUncompletedColor, while any
            // non-bool value such as null maps to black.
            IconLeft.SetBinding(SvgIconButton.OverrideColorProperty, "IsCompleted",  BindingMode.OneWay, new BoolToColorConverter());

            Title.SetBinding(Label.TextProperty, "RankDescription");
            Progress.SetBinding(ProgressBar.ProgressProperty, "Progress");
            // The same Progress value is shown as a whole percentage, so 66.7 displays as "67%".
            RightPercentage.SetBinding(Label.TextProperty, "Progress", stringFormat: "{0:N0}%");
        }

        /// <summary>
        /// Only the top corners are rounded here. The plain cell has square corners, which lets
        /// stacked frames read as one card.
        /// </summary>
        public class RankTopListCell : RankListCell
        {
            public RankTopListCell()
            {
                MainFrame.TopLeftCornerRadius = Layouts.FrameCornerRadius;
                MainFrame.TopRightCornerRadius = Layouts.FrameCornerRadius;
            }
        }
        public class RankBottomListCell : RankListCell
        {
            public RankBottomListCell()
            {
                MainFrame.BottomLeftCornerRadius = Layouts.FrameCornerRadius;
                MainFrame.BottomRightCornerRadius = Layouts.FrameCornerRadius;
                // The bottom row keeps the side margins and gets a bottom margin of 5, where other
                // rows have 0.
                MainFrame.Margin = new Thickness(Layouts.Margin, 0, Layouts.Margin, 5);
                // The divider is hidden because no row follows the last one.
                Divider.IsVisible = false;
                // The existing padding is kept and only the bottom grows by 10; for example, a
                // bottom padding of 20 becomes 30.
                MainFrame.Padding = new Thickness(MainFrame.Padding.Left,
                    MainFrame.Padding.Top,
                    MainFrame.Padding.Right,
                    MainFrame.Padding.Bottom + 10);
            }
        }

        /// <summary>
        /// Used by the badge's colour binding, so its input is the row's IsCompleted value.
        /// </summary>
        public class BoolToColorConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                if (value is bool b)
                {
                    return b ? Colors.RankIconCompletedColor : Colors.RankIconUncompletedColor;

                }
                return Color.Black;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Color.Black;
        }
    }
}
