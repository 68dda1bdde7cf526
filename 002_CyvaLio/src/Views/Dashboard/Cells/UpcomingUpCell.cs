/*
 * List cell that shows one upcoming step-up entry as a card, with a round avatar on the left and
 * three stacked text lines on the right. A padded frame holds a grid with two columns and three
 * rows. The avatar spans every row of the first column, and the heading, description and month
 * each take one row of the second. The constructor builds everything. Each value comes from the
 * cell's binding context through the property names ImageSource, DisplayName, RankDescription and
 * StepUpMonth.
 */
using CyvaLio;
using CyvaLio.Controls;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;

namespace CyvaLio.Views.Dashboard.Cells
{
    public class UpcomingUpCell : ViewCell
    {
        public UpcomingUpCell()
        {
            // The Thickness takes a horizontal margin from the shared style and a vertical margin
            // of 8, which spaces consecutive cards in the list.
            var topLayot = new Frame()
            {
                BackgroundColor = Styles.Colors.CommonCellBackground,
                Margin = new Thickness(Styles.Layouts.Margin, 8),
                CornerRadius = Styles.Layouts.FrameCornerRadius,
                HasShadow = false,
                Padding = Styles.Layouts.Padding,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };

            var internalGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = 0,
                RowSpacing = 0
            };

            const int avatarImageWidth = 60;

            // The first column is fixed at 65, which is the 60-unit avatar plus 5 units of gap
            // before the text column, and the star column takes the remaining width.
            internalGrid.ColumnDefinitions.Add(
                new ColumnDefinition
                {
                    Width = avatarImageWidth + 5,
                });
            internalGrid.ColumnDefinitions.Add(
                new ColumnDefinition
                {
                    Width = GridLength.Star
                });

            // Three equal star rows split the card height into thirds, one for each text label.
            internalGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Star)
            });

            internalGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Star)
            });

            internalGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Star)
            });

            // Equal width, height and minimum requests keep the avatar a 60-by-60 square, and the
            // circle transformation crops it round with a border.
            var avatarImage = new CachedImage()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = avatarImageWidth,
                HeightRequest = avatarImageWidth,
                MinimumWidthRequest = avatarImageWidth,
                MinimumHeightRequest = avatarImageWidth,
                Aspect = Aspect.AspectFill,
                Transformations =
                {
                    new CircleTransformation(Styles.Layouts.AvatarBorderStroke, Styles.Colors.BorderHexColorImages)
                }
            };

            // Tail truncation keeps a long heading on one line.
            var headingLabel = new LabelDarkPrimary()
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.TailTruncation,
            };

            var contentLabel = new LabelDarkSecondary()
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start,
                FontSize = Styles.Fonts.MediumSize
            };

            var bottomLabel = new LabelDarkSecondary()
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Start,
                FontSize = Styles.Fonts.SmallSize
            };

            // Grid Children.Add takes left, right, top and bottom, with right and bottom
            // exclusive. So 0,1,0,3 puts the avatar in column 0 across rows 0 to 2, and 1,2,0,1
            // puts the heading in column 1, row 0.
            internalGrid.Children.Add(avatarImage, 0, 1, 0, 3);
            internalGrid.Children.Add(headingLabel, 1, 2, 0, 1);
            internalGrid.Children.Add(contentLabel, 1, 2, 1, 2);
            internalGrid.Children.Add(bottomLabel, 1, 2, 2, 3);

            topLayot.Content = internalGrid;
            View = topLayot;

            // These paths resolve against the cell's BindingContext, which is the item the cell
            // displays.
            avatarImage.SetBinding(CachedImage.SourceProperty, "ImageSource");
            headingLabel.SetBinding(Label.TextProperty, "DisplayName");
            contentLabel.SetBinding(Label.TextProperty, "RankDescription");
            bottomLabel.SetBinding(Label.TextProperty, "StepUpMonth");
        }
    }
}
