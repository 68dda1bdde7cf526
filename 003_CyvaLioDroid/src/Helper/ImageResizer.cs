/*
 * Turns encoded image bytes into a PNG of exactly the requested size, optionally turned by 90
 * degrees. If the image exceeds the target in either dimension, it is first scaled so its shorter
 * side meets the target. It is then center-cropped to the target, and each intermediate bitmap is
 * recycled once the next one exists.
 */
using CyvaLio.Helpers.Interfaces;
using System.IO;
using Android.Graphics;
using Android.Media;
using System;
using Java.Lang;
using Android.Runtime;

[assembly: Xamarin.Forms.Dependency(typeof(CyvaLio.Droid.Helper.ImageResizer))]
namespace CyvaLio.Droid.Helper
{
    public class ImageResizer : Java.Lang.Object, IResizeImageHelper
    {
        public byte[] CropAndResizeImageBytes(byte[] byteArray, float reqWidth, float reqHeight, bool needsRotate)
        {
            var originalImage = BitmapFactory.DecodeByteArray(byteArray, 0, byteArray.Length);
            decimal scale;
            float scaledWidth = 0;
            float scaledHeight = 0;

            //resize original image before crop

            if (originalImage.Width > reqWidth || originalImage.Height > reqHeight)
            {
                // For a 4000x3000 image and a 500x500 target, scale is 500/3000, so the bitmap
                // becomes 666x500 after truncation; a 600x3000 image instead becomes 500x2500.
                if (originalImage.Width > originalImage.Height)
                {
                    scale = (decimal)reqHeight / (decimal)originalImage.Height;
                    scaledHeight = reqHeight;
                    scaledWidth = (int)((decimal)originalImage.Width * scale);
                }
                else
                {
                    scale = (decimal)reqWidth / (decimal)originalImage.Width;
                    scaledWidth = reqWidth;
                    scaledHeight = (int)((decimal)originalImage.Height * scale);
                }
            }
            // Zero means no downscale happened, so the original dimensions are kept.
            if (scaledWidth == 0) scaledWidth = originalImage.Width;
            if (scaledHeight == 0) scaledHeight = originalImage.Height;

            byte[] result;

            var scaledBmp = Bitmap.CreateScaledBitmap(originalImage, (int)scaledWidth, (int)scaledHeight, true);
            // RecycleInput frees scaledBmp once the thumbnail is cut from it.
            var finalImage = ThumbnailUtils.ExtractThumbnail(scaledBmp, (int)reqWidth, (int)reqHeight, ThumnailExtractOptions.RecycleInput);
            originalImage.Recycle();
            originalImage.Dispose();

            if (needsRotate)
            {
                //Rotating Bitmap #2399
                Matrix matrix = new Matrix();
                matrix.PostRotate(90);
                // The new bitmap swaps width and height, so a 500x300 crop becomes 300x500.
                var rotatedImage = Bitmap.CreateBitmap(finalImage, 0, 0, finalImage.Width, finalImage.Height, matrix, true);
                finalImage.Recycle();
                finalImage = rotatedImage;
            }

            using (MemoryStream ms = new MemoryStream())
            {
                // PNG is lossless, so the quality value has no effect on the output.
                finalImage.Compress(Bitmap.CompressFormat.Png, 100, ms);
                finalImage.Recycle();
                finalImage.Dispose();
                result = ms.ToArray();
                ms.Close();
            }
            return result;
        }
    }
}
