/*
 * Lays out one activity-wall entry as a rounded frame holding a circular 50-point photo beside two
 * labels. The labels bind to the item's Text and Field1. The photo is set in code whenever the
 * binding context changes, using a customer ID parsed from Field3.
 */
using CyvaLio.Controls;
using CyvaLio.Styles;
using CyvaLio.Utilities;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Solnenia_MobileApiModels.ResponseModels;
using Xamarin.Forms;

namespace CyvaLio.Views.CustomerWall
{
    /// <summary>
    /// One event of the activity wall: the member's photo, what happened, and its kind.
    /// </summary>
    public class CustomerWallCell : ViewCell
    {
        public CustomerWallCell()
        {
            var avatar = new CachedImage
            {
                WidthRequest = 50,
                HeightRequest = 50,
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Start,
                Transformations = { new CircleTransformation(Layouts.AvatarBorderStroke, Colors.BorderHexColorImages) }
            };
            var text = new LabelDarkPrimary();
            var kind = new LabelDarkHint();
            text.SetBinding(Label.TextProperty, nameof(CustomerWallItemReply.Text));
            kind.SetBinding(Label.TextProperty, nameof(CustomerWallItemReply.Field1));
            // Field3 holds the member's ID, which gives the photo's address.
            avatar.BindingContextChanged += (s, e) =>
            {
                // BindingContext here is the cell's, which the photo inherits. When Field3 is not
                // an integer, or the context is some other type, Source is left as it was.
                if (BindingContext is CustomerWallItemReply item && int.TryParse(item.Field3, out var customerId))
                {
                    avatar.Source = GlobalUtilities.GetCustomerAvatarUrl(customerId, GlobalUtilities.AvatarType.Default);
                }
            };

            // The text column fills and expands, so the photo keeps its fixed width and the labels
            // take the rest of the row.
            View = new Frame
            {
                BackgroundColor = Colors.CommonCellBackground,
                Margin = new Thickness(Layouts.Margin, 4),
                CornerRadius = Layouts.FrameCornerRadius,
                HasShadow = false,
                Padding = Layouts.Padding,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = Layouts.Margin,
                    Children = { avatar, new StackLayout { Spacing = 2, HorizontalOptions = LayoutOptions.FillAndExpand, Children = { text, kind } } }
                }
            };
        }
    }
}
