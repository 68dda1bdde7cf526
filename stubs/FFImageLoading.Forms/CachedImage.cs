// Stand-in for FFImageLoading.Forms' CachedImage. No renderer runs here, so nothing is drawn: the
// view keeps its source and its settings.
using System;
using System.Collections.Generic;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage));

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource Source
        {
            get => (ImageSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public Aspect Aspect { get; set; }

        public List<ITransformation> Transformations { get; set; } = new List<ITransformation>();

        public bool DownsampleToViewSize { get; set; }

        public bool BitmapOptimizations { get; set; }

        public TimeSpan? CacheDuration { get; set; }

        /// <summary>
        /// Loads the source again, which here only tells the bindings that it changed.
        /// </summary>
        public void ReloadImage()
        {
            OnPropertyChanged(nameof(Source));
        }
    }
}

namespace FFImageLoading.Work
{
    /// <summary>
    /// A change applied to an image as it loads.
    /// </summary>
    public interface ITransformation
    {
    }
}

namespace FFImageLoading.Source
{
    // The app imports this namespace without naming a type from it; across assemblies a namespace
    // exists only when a type stands in it.
    internal static class Namespace
    {
    }
}
