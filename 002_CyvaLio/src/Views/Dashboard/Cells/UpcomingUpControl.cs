/*
 * Standalone card that shows the same upcoming step-up data as the list cell, stacked vertically
 * and centered: avatar, name, rank description, then step-up month. The constructor derives the
 * avatar size once from the display width. That size also sets the width of the name and rank
 * labels, so their text wraps inside the avatar's column. It binds the same property names, so one
 * item can feed either view.
 */
using System;
using System.Linq;
using CyvaLio;
using CyvaLio.Controls;
using Xamarin.Forms;

namespace CyvaLio.Views.Dashboard.Cells
{
    public class UpcomingUpControl : Frame
    {
        public UpcomingUpControl()
        {
            // The avatar is a quarter of the display width, capped at 120. A width of 400 gives
            // 100, while 600 gives 150, which is clamped to 120.
            var avatarWidth = Math.Min(Styles.Layouts.DisplayXSizePX * 0.25, 120);

            var avatarImage = new CustomImage
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = avatarWidth,
                HeightRequest = avatarWidth,
                MinimumWidthRequest = avatarWidth,
                MinimumHeightRequest = avatarWidth,
                BorderRadius = 100,
                BorderStroke = 1,
                BorderColor = Color.Transparent
            };

            // Two lines with tail truncation limit how tall a long name can make the card.
            var labelName = new LabelDarkPrimary()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = avatarWidth,
                HorizontalTextAlignment = TextAlignment.Center,
                MaxLines = 2,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            var labelRank = new LabelDarkHint()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.FromHex("#00ACC1"),
                WidthRequest = avatarWidth,
                HorizontalTextAlignment = TextAlignment.Center,
                MaxLines = 2,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            var labelStepUp = new LabelDarkHint()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
            };


            // The spacing between stacked items is half the shared margin.
            var stackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = Styles.Layouts.Margin/2,
                Children =
                {
                    avatarImage,
                    labelName,
                    labelRank,
                    labelStepUp
                }
            };

            Padding = Styles.Layouts.Padding;
            // Each side gets half the shared horizontal margin, so two of these cards placed side
            // by side are one full margin apart. The vertical margin is 1.
            Margin = new Thickness(Styles.Layouts.Margin / 2, 1);
            BackgroundColor = Styles.Colors.CommonCellBackground;
            CornerRadius = Styles.Layouts.FrameCornerRadius;
            HasShadow = false;
            Content = stackLayout;

            //Binding
            avatarImage.SetBinding(Image.SourceProperty, "ImageSource");
            labelName.SetBinding(Label.TextProperty, "DisplayName");
            labelRank.SetBinding(Label.TextProperty, "RankDescription");
            labelStepUp.SetBinding(Label.TextProperty, "StepUpMonth");
        }
    }
}
