/*
 * Opens the cropper library's activity on an image file and reports the outcome through the static
 * ImageCropper.Current callbacks. ShowFromFile launches a square crop, oval or rectangular. The
 * result comes back when the hosting activity passes its activity result to OnActivityResult.
 */
using Android.App;
using Android.Net;
using Com.Theartofdev.Edmodo.Cropper;
using Plugin.CurrentActivity;
using System;
using Xamarin.Forms;
using Application = Android.App.Application;
using CyvaLio.Services.ImageCropper;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(CyvaLio.Droid.Services.ImageCropper.ImageCropperImplementation))]
namespace CyvaLio.Droid.Services.ImageCropper
{
    public class ImageCropperImplementation : IImageCropperWrapper
    {
        public void ShowFromFile(CyvaLio.Services.ImageCropper.ImageCropper imageCropper, String imageFile)
        {
            try
            {
                var builder = CropImage.Activity(Android.Net.Uri.FromFile(new Java.IO.File(imageFile)));
                builder.SetCropShape(imageCropper.CropShape == CropShapeType.Oval ? CropImageView.CropShape.Oval : CropImageView.CropShape.Rectangle);
                // The 1:1 ratio holds for both shapes, so an oval crop is a circle.
                builder.SetAspectRatio(1, 1);
                if (!string.IsNullOrEmpty(imageCropper.PageTitle))
                    builder.SetActivityTitle(imageCropper.PageTitle);
                builder.Start(CrossCurrentActivity.Current.Activity);
            }
            catch (Exception cropException)
            {
                // Only launch failures arrive here, with false and the exception message; crop
                // failures are reported later by OnActivityResult.
                imageCropper.Faiure?.Invoke(false, cropException.Message);
            }
        }

        public static async void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent data)
        {
            if (requestCode == CropImage.CropImageActivityRequestCode)
            {
                // The result is read before the delay, from the intent the activity received.
                var result = CropImage.GetActivityResult(data);
                // some times error 'Source image could not be finally decoded' initially, see cropper library issue #708
                await Task.Delay(TimeSpan.FromMilliseconds(100));
                if (resultCode == Result.Ok)
                {
                    CyvaLio.Services.ImageCropper.ImageCropper.Current.Success?.Invoke(result.Uri.Path);
                }
                else if ((int)resultCode == CropImage.CropImageActivityResultErrorCode)
                {
                    CyvaLio.Services.ImageCropper.ImageCropper.Current.Faiure?.Invoke(false,"");
                }
            }
        }
    }
}
