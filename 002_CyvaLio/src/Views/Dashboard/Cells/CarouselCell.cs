/*
 * Carousel image that loads its picture from the binding context's URL, caches it for 30 days,
 * downsamples it to the view size and sends taps to the bound Command. Each time the allocated
 * size changes, it rebuilds its rounded-corner transformation for the new width and height and
 * reloads the image, so the corners match the current bounds.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using System;
using Xamarin.Forms;

namespace CyvaLio.Views.Dashboard.Cells
{
    public class CarouselCell : CachedImage
    {
        private double _width;
        private double _height;

        public CarouselCell()
        {
            // basic setup
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.Center;
            Aspect = Aspect.AspectFill;
            BitmapOptimizations = true;
            DownsampleToViewSize = true;
            CacheDuration = TimeSpan.FromDays(30);

            // tap event
            var tapGestureRecognizer = new TapGestureRecognizer();
            GestureRecognizers.Add(tapGestureRecognizer);

            // bindings
            this.SetBinding(SourceProperty, "URL");
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "Command");
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Layout can report the same size more than once, and skipping equal sizes avoids a
            // needless reload.
            if (_width != width || _height != height)
            {
                _width = width;
                _height = height;

                // Clearing first keeps rounded transformations from piling up across resizes.
                Transformations.Clear();
                Transformations.Add(new RoundedTransformation(25, width, height));
                ReloadImage();
            }
        }
    }
}
