using System;
using CyvaLio.Localization.Resources;
using CyvaLio.Services.Media;
using Xamarin.Forms;

namespace CyvaLio.Services.ImageCropper
{
    /// <summary>
    /// Lets the user crop a photo. Show returns at once; the path of the cropped file arrives
    /// through Success, a failure through Faiure.
    /// </summary>
    public class ImageCropper
    {
        /// <summary>
        /// The cropper shown last, which the platform hands its result to.
        /// </summary>
        public static ImageCropper Current { get; private set; }

        public CropShapeType CropShape { get; set; }
        public string PageTitle { get; set; }
        public string SelectSourceTitle { get; set; }
        public string TakePhotoTitle { get; set; }
        public string PhotoLibraryTitle { get; set; }
        public Action<string> Success { get; set; }
        public Action<bool, string> Faiure { get; set; }

        /// <summary>
        /// Crops imageFile, or, when there is none, a photo the user takes or picks first.
        /// Cancelling the choice ends it quietly.
        /// </summary>
        public async void Show(Page page, string imageFile = null)
        {
            Current = this;
            try
            {
                if (imageFile == null)
                {
                    var media = DependencyService.Get<IMediaService>();
                    var source = await page.DisplayActionSheet(SelectSourceTitle, Labels.Cancel, null, TakePhotoTitle, PhotoLibraryTitle);
                    if (source == TakePhotoTitle)
                    {
                        imageFile = await media.TakePhotoAsync(new CameraMediaStorageOptions { DefaultCamera = CameraDevice.Front });
                    }
                    else if (source == PhotoLibraryTitle)
                    {
                        imageFile = await media.PickPhotoAsync();
                    }
                    if (imageFile == null)
                    {
                        Faiure?.Invoke(false, string.Empty);
                        return;
                    }
                }
                DependencyService.Get<IImageCropperWrapper>().ShowFromFile(this, imageFile);
            }
            catch (Exception e)
            {
                Faiure?.Invoke(true, e.Message);
            }
        }
    }
}
