/*
 * Defines crop shapes, rectangle and oval with fixed values 0 and 1, and a wrapper that shows the
 * cropper for one image file.
 */
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

using Xamarin.Forms;

using FFImageLoading.Work;
using Task = System.Threading.Tasks.Task;

namespace CyvaLio.Services.ImageCropper
{
    public enum CropShapeType { Rect = 0, Oval = 1 }

    public interface IImageCropperWrapper
    {
        void ShowFromFile(ImageCropper imageCropper, string imageFile);
    }
}
