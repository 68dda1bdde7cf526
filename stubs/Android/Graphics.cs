// Stand-in for Android's bitmaps as far as 003_CyvaLioDroid calls them, backed by SkiaSharp.
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(SKBitmap bitmap)
        {
            Skia = bitmap;
        }

        internal SKBitmap Skia { get; private set; }

        public int Width => Skia.Width;

        public int Height => Skia.Height;

        public enum CompressFormat
        {
            Jpeg,
            Png
        }

        public static Bitmap CreateScaledBitmap(Bitmap source, int width, int height, bool filter) =>
            new Bitmap(source.Skia.Resize(new SKImageInfo(width, height), filter ? SKFilterQuality.High : SKFilterQuality.None));

        /// <summary>
        /// The part of source at x, y of width by height, transformed by matrix.
        /// </summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix matrix, bool filter)
        {
            var rect = SKRect.Create(x, y, width, height);
            var bounds = matrix.Skia.MapRect(SKRect.Create(width, height));
            var result = new SKBitmap((int)System.Math.Round(bounds.Width), (int)System.Math.Round(bounds.Height));
            using (var canvas = new SKCanvas(result))
            {
                canvas.Translate(-bounds.Left, -bounds.Top);
                canvas.Concat(ref matrix.Skia);
                canvas.DrawBitmap(source.Skia, rect, SKRect.Create(width, height));
            }
            return new Bitmap(result);
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using (var image = SKImage.FromBitmap(Skia))
            using (var data = image.Encode(format == CompressFormat.Png ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg, quality))
            {
                data.SaveTo(stream);
            }
            return true;
        }

        /// <summary>
        /// Android's Recycle frees the pixel memory, and afterwards most uses of the bitmap throw;
        /// here Recycle does nothing, so the bitmap stays usable until Dispose.
        /// </summary>
        public void Recycle()
        {
        }

        public override void Dispose()
        {
            Skia?.Dispose();
            Skia = null;
        }
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            var bitmap = SKBitmap.Decode(new MemoryStream(data, offset, length));
            return bitmap == null ? null : new Bitmap(bitmap);
        }
    }

    public class Matrix
    {
        internal SKMatrix Skia = SKMatrix.CreateIdentity();

        public bool PostRotate(float degrees)
        {
            Skia = Skia.PostConcat(SKMatrix.CreateRotationDegrees(degrees));
            return true;
        }
    }
}

namespace Android.Media
{
    using Android.Graphics;

    public enum ThumnailExtractOptions
    {
        None = 0,
        RecycleInput = 2
    }

    public static class ThumbnailUtils
    {
        /// <summary>
        /// The centre of source, scaled to fill width by height.
        /// </summary>
        public static Bitmap ExtractThumbnail(Bitmap source, int width, int height, ThumnailExtractOptions options)
        {
            // The options argument is ignored here; on Android, RecycleInput makes
            // ExtractThumbnail recycle the source bitmap.
            var scale = System.Math.Max((float)width / source.Width, (float)height / source.Height);
            var cropWidth = width / scale;
            var cropHeight = height / scale;
            var crop = SKRect.Create((source.Width - cropWidth) / 2, (source.Height - cropHeight) / 2, cropWidth, cropHeight);
            var result = new SKBitmap(width, height);
            using (var canvas = new SKCanvas(result))
            {
                canvas.DrawBitmap(source.Skia, crop, SKRect.Create(width, height));
            }
            return new Bitmap(result);
        }
    }
}
