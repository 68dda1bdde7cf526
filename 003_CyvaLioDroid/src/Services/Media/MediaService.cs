/*
 * Gets a photo from the camera or the gallery and returns a local file path for it, or null when
 * the user backs out. Both results come back through MainActivity. The camera answers through a
 * callback passed with its request code. The gallery answers through a TaskCompletionSource that
 * MainActivity exposes.
 */
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Provider;
using CyvaLio.Services.Media;

[assembly: Xamarin.Forms.Dependency(typeof(CyvaLio.Droid.Services.Media.MediaService))]
namespace CyvaLio.Droid.Services.Media
{
    /// <summary>
    /// The camera and the gallery, through MainActivity's activity results. A picked photo is
    /// copied into the app's files, so the cropper gets a file path.
    /// </summary>
    public class MediaService : IMediaService
    {
        const int TakePhotoId = 1001;

        public Task<string> TakePhotoAsync(CameraMediaStorageOptions options)
        {
            // The path is fixed, so every photo taken is written to the same file; the folder is
            // created first because it may not exist yet.
            var file = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "Pictures", "avatar_photo.jpg");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            var intent = new Intent(MediaStore.ActionImageCapture);
            intent.PutExtra(MediaStore.ExtraOutput, Android.Net.Uri.FromFile(new Java.IO.File(file)));
            var taken = new TaskCompletionSource<string>();
            // TrySetResult tolerates a second callback; a result other than Ok completes the task
            // with null instead of the path.
            MainActivity.Current.StartActivity(intent, TakePhotoId, (code, result, data) => taken.TrySetResult(result == Result.Ok ? file : null));
            return taken.Task;
        }

        public async Task<string> PickPhotoAsync()
        {
            MainActivity.Current.PickImageTaskCompletionSource = new TaskCompletionSource<string>();
            MainActivity.Current.StartActivityForResult(Intent.CreateChooser(new Intent(Intent.ActionGetContent).SetType("image/*"), null), MainActivity.PickImageId);
            var uri = await MainActivity.Current.PickImageTaskCompletionSource.Task;
            if (uri == null)
            {
                return null;
            }
            // The copy always goes to the same file under the app's local data, and File.Create
            // replaces any earlier copy.
            var file = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "avatar_photo");
            using (var input = MainActivity.Current.ContentResolver.OpenInputStream(Android.Net.Uri.Parse(uri)))
            using (var output = File.Create(file))
            {
                await input.CopyToAsync(output);
            }
            return file;
        }
    }
}
