using SkiaSharp;
using FFImageLoading.Source;
using System.Threading.Tasks;

namespace CyvaLio.Services.Media
{
    /// <summary>
    /// The device's camera and photo library. Each call gives the path of the photo, or null when
    /// the user cancels.
    /// </summary>
    public interface IMediaService
    {
        Task<string> TakePhotoAsync(CameraMediaStorageOptions options);

        Task<string> PickPhotoAsync();
    }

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
