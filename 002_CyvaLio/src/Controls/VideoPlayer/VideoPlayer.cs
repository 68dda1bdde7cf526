/*
 * A view that holds a bindable video source, with Status and Duration left for a platform renderer
 * to set. VideoSource.FromUri wraps a string in a UriVideoSource.
 */
using System;
using Xamarin.Forms;

namespace CyvaLio.Controls.VideoPlayer
{
    /// <summary>
    /// Plays Source; a platform renderer reports its status and duration back.
    /// </summary>
    public class VideoPlayer : View, IVideoPlayerController
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(VideoSource), typeof(VideoPlayer));

        public VideoSource Source
        {
            get => (VideoSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        /// <summary>
        /// A plain auto-property, so setting it raises no property-changed notification for
        /// bindings.
        /// </summary>
        public VideoStatus Status { get; set; }

        public TimeSpan Duration { get; set; }
    }

    public abstract class VideoSource
    {
        public static VideoSource FromUri(string uri)
        {
            // The string is stored as given, with no check on whether it is null or well formed.
            return new UriVideoSource { Uri = uri };
        }
    }

    public class UriVideoSource : VideoSource
    {
        public string Uri { get; set; }
    }
}
