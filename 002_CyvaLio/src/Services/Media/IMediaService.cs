using SkiaSharp;
using FFImageLoading.Source;

namespace CyvaLio.Services.Media
{
    /// <summary>
    /// Rear is 0 and Low is 0, so unset values mean rear camera and low quality.
    /// </summary>
    public enum CameraDevice
    {
        Rear, Front
    }

    public enum VideoQuality
    {
        Low, Medium, High
    }
}
