// Stand-in for the Android SDK as far as 003_CyvaLioDroid calls it. There is no Android here: the
// "device" is this process. Its main thread is the Looper that stubs/Device (or a test) runs, its
// storage a folder under the app's local data, its contacts a data file beside this assembly, its
// camera and gallery one generated picture.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Xml.Linq;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.OS
{
    public class Bundle
    {
        readonly Dictionary<string, string> _strings = new Dictionary<string, string>();

        public void PutString(string key, string value) => _strings[key] = value;

        public string GetString(string key) => _strings.TryGetValue(key, out var value) ? value : null;
    }

    public enum BuildVersionCodes
    {
        M = 23,
        Q = 29
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }

    public static class Environment
    {
        /// <summary>
        /// The shared storage: a folder under the app's local data.
        /// </summary>
        public static Java.IO.File ExternalStorageDirectory =>
            new Java.IO.File(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData, System.Environment.SpecialFolderOption.Create), "sdcard"));
    }

    /// <summary>
    /// The main thread's message queue. Whoever calls Loop or RunPending is the main thread; the
    /// other threads Post to it. Timers are messages due later.
    /// </summary>
    public class Looper
    {
        readonly object _lock = new object();
        readonly List<(DateTime due, long order, Action action)> _messages = new List<(DateTime, long, Action)>();
        long _order;
        Thread _thread;

        public static Looper MainLooper { get; } = new Looper();

        SynchronizationContext _context;

        Looper()
        {
            _context = new LooperContext(this);
        }

        /// <summary>
        /// Ends the process on the main thread: its pending messages are dropped, and so is what
        /// its awaits would still post. The next app runs on a clean queue.
        /// </summary>
        public void Quit()
        {
            lock (_lock)
            {
                _messages.Clear();
                _context = new LooperContext(this);
            }
        }

        class LooperContext : SynchronizationContext
        {
            readonly Looper _looper;

            public LooperContext(Looper looper)
            {
                _looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                if (_looper._context == this)
                {
                    _looper.Post(() => d(state));
                }
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (_looper.IsCurrentThread)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    _looper.Post(() => { try { d(state); } finally { done.Set(); } });
                    done.Wait();
                }
            }
        }

        public bool IsCurrentThread => _thread == null || _thread == Thread.CurrentThread;

        public void Post(Action action) => PostDelayed(action, TimeSpan.Zero);

        public void PostDelayed(Action action, TimeSpan delay)
        {
            lock (_lock)
            {
                _messages.Add((DateTime.UtcNow + delay, _order++, action));
                Monitor.PulseAll(_lock);
            }
        }

        /// <summary>
        /// Runs the messages that are due, in order, on the calling thread, which becomes the main
        /// thread: awaits there resume through this queue, as on Android. False when none was due.
        /// </summary>
        public bool RunPending()
        {
            _thread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(_context);
            var ran = false;
            while (true)
            {
                Action next;
                lock (_lock)
                {
                    var now = DateTime.UtcNow;
                    var due = _messages.Where(m => m.due <= now).OrderBy(m => m.due).ThenBy(m => m.order).FirstOrDefault();
                    if (due.action == null)
                    {
                        break;
                    }
                    _messages.Remove(due);
                    next = due.action;
                }
                next();
                ran = true;
                Idle?.Invoke();
            }
            Idle?.Invoke();
            return ran;
        }

        /// <summary>
        /// Waits up to timeout for a message to fall due; true when one did.
        /// </summary>
        public bool WaitForMessage(TimeSpan timeout)
        {
            lock (_lock)
            {
                var now = DateTime.UtcNow;
                var next = _messages.Count == 0 ? DateTime.MaxValue : _messages.Min(m => m.due);
                if (next <= now)
                {
                    return true;
                }
                var wait = next - now < timeout ? next - now : timeout;
                Monitor.Wait(_lock, wait);
                return _messages.Any(m => m.due <= DateTime.UtcNow);
            }
        }

        /// <summary>
        /// Runs after each message, as the screen would redraw.
        /// </summary>
        public event Action Idle;

        /// <summary>
        /// Runs the main thread until the process ends.
        /// </summary>
        public static void Loop()
        {
            while (true)
            {
                MainLooper.RunPending();
                MainLooper.WaitForMessage(TimeSpan.FromMilliseconds(50));
            }
        }
    }

    public class Handler
    {
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            Console.WriteLine($"D/{tag}: {msg}");
            return 0;
        }
    }

    public class DisplayMetrics
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Density { get; set; }
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        /// <summary>
        /// The screen of a common phone: 1080 x 2280 pixels at 2.625 pixels a unit.
        /// </summary>
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics { WidthPixels = 1080, HeightPixels = 2280, Density = 2.625f };
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public class PackageInfo
    {
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
    }

    public class PackageManager
    {
        /// <summary>
        /// The version that the app's own AndroidManifest.xml declares; the Android head's build
        /// places the manifest beside the app.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root;
            return new PackageInfo { VersionName = (string)manifest.Attribute(android + "versionName"), VersionCode = (int)manifest.Attribute(android + "versionCode") };
        }
    }
}

namespace Android.Content
{
    using Android.Content.PM;

    public interface IDialogInterface
    {
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string ClipboardService = "clipboard";
        public const string KeyguardService = "keyguard";

        static readonly ClipboardManager _clipboard = new ClipboardManager();
        static readonly App.KeyguardManager _keyguard = new App.KeyguardManager();

        public Res.Resources Resources { get; } = new Res.Resources();
        public PackageManager PackageManager { get; } = new PackageManager();
        public string PackageName => "com.cyvalio.app";
        public ContentResolver ContentResolver { get; } = new ContentResolver();

        /// <summary>
        /// The permissions this app holds: those of its manifest that Android grants at install,
        /// and those the user has granted since.
        /// </summary>
        internal static readonly HashSet<string> GrantedPermissions = new HashSet<string> { "android.permission.INTERNET", "android.permission.USE_FINGERPRINT" };

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => new SharedPreferences(name);

        public Java.Lang.Object GetSystemService(string name) =>
            name == ClipboardService ? _clipboard : name == KeyguardService ? _keyguard : (Java.Lang.Object)null;
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";

        public Intent(string action, Android.Net.Uri data = null)
        {
            Action = action;
            DataString = data?.ToString();
        }

        public string Action { get; }
        public string DataString { get; set; }
        public string Type { get; private set; }
        public Dictionary<string, object> Extras { get; } = new Dictionary<string, object>();

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            Extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, Android.Net.Uri value)
        {
            Extras[name] = value;
            return this;
        }

        /// <summary>
        /// Lets the user pick the app that handles target.
        /// </summary>
        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.Extras[ExtraIntent] = target;
            chooser.Extras[ExtraTitle] = title;
            return chooser;
        }
    }

    public enum FileCreationMode
    {
        Private = 0
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
        bool Commit();
    }

    /// <summary>
    /// Preferences kept as JSON in a file of the app's data, as Android keeps them.
    /// </summary>
    class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        readonly string _file;
        readonly Dictionary<string, string> _edits = new Dictionary<string, string>();

        public SharedPreferences(string name)
        {
            _file = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData, System.Environment.SpecialFolderOption.Create), "shared_prefs", name + ".json");
        }

        Dictionary<string, string> Load() =>
            File.Exists(_file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(_file)) : new Dictionary<string, string>();

        public string GetString(string key, string defValue) => Load().TryGetValue(key, out var value) ? value : defValue;

        public ISharedPreferencesEditor Edit() => this;

        public ISharedPreferencesEditor PutString(string key, string value)
        {
            _edits[key] = value;
            return this;
        }

        public ISharedPreferencesEditor Remove(string key)
        {
            _edits[key] = null;
            return this;
        }

        public bool Commit()
        {
            lock (typeof(SharedPreferences))
            {
                var values = Load();
                foreach (var edit in _edits)
                {
                    if (edit.Value == null) values.Remove(edit.Key); else values[edit.Key] = edit.Value;
                }
                _edits.Clear();
                Directory.CreateDirectory(Path.GetDirectoryName(_file));
                File.WriteAllText(_file, JsonSerializer.Serialize(values));
                return true;
            }
        }
    }

    /// <summary>
    /// The clipboard, in memory.
    /// </summary>
    public class ClipboardManager : Java.Lang.Object
    {
        public ClipData PrimaryClip { get; set; }
    }

    public class ClipData
    {
        readonly Item _item;

        ClipData(Item item)
        {
            _item = item;
        }

        public static ClipData NewPlainText(string label, string text) => new ClipData(new Item(text));

        public Item GetItemAt(int index) => index == 0 ? _item : null;

        public class Item
        {
            public Item(string text)
            {
                Text = text;
            }

            public string Text { get; }
        }
    }

    /// <summary>
    /// Serves the device's contacts, from contacts.json beside this assembly: one row per phone
    /// number or e-mail address, with the columns the Contacts provider gives.
    /// </summary>
    public class ContentResolver
    {
        public Stream OpenInputStream(Android.Net.Uri uri) => File.OpenRead(uri.Path);

        public Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var file = Path.Combine(AppContext.BaseDirectory, "contacts.json");
            var contacts = JsonSerializer.Deserialize<List<Dictionary<string, JsonElement>>>(File.ReadAllText(file));
            var kind = uri == Provider.ContactsContract.CommonDataKinds.Email.ContentUri ? "Emails" : "Phones";
            var rows = new List<Dictionary<string, string>>();
            foreach (var contact in contacts)
            {
                foreach (var value in contact[kind].EnumerateArray())
                {
                    rows.Add(new Dictionary<string, string>
                    {
                        ["contact_id"] = contact["Id"].ToString(),
                        [Provider.ContactsContract.Contacts.InterfaceConsts.DisplayName] = contact["DisplayName"].GetString(),
                        [Provider.ContactsContract.Data.InterfaceConsts.Data1] = value.GetString()
                    });
                }
            }
            return new Database.Cursor(rows);
        }
    }
}

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        bool MoveToNext();
        int GetColumnIndex(string columnName);
        string GetString(int columnIndex);
    }

    class Cursor : ICursor
    {
        readonly List<Dictionary<string, string>> _rows;
        readonly List<string> _columns;
        int _position = -1;

        public Cursor(List<Dictionary<string, string>> rows)
        {
            _rows = rows;
            _columns = rows.SelectMany(r => r.Keys).Distinct().ToList();
        }

        public bool MoveToNext() => ++_position < _rows.Count;

        public int GetColumnIndex(string columnName) => _columns.IndexOf(columnName);

        public string GetString(int columnIndex) => _rows[_position].TryGetValue(_columns[columnIndex], out var value) ? value : null;

        public void Dispose()
        {
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string _uri;

        Uri(string uri)
        {
            _uri = uri;
        }

        public static Uri Parse(string uri) => new Uri(uri);

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);

        public string Path => _uri.StartsWith("file://") ? _uri.Substring(7) : new System.Uri(_uri).AbsolutePath;

        public override string ToString() => _uri;
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";
    }

    public static class ContactsContract
    {
        public static class CommonDataKinds
        {
            public static class Phone
            {
                public static Android.Net.Uri ContentUri { get; } = Android.Net.Uri.Parse("content://com.android.contacts/data/phones");
            }

            public static class Email
            {
                public static Android.Net.Uri ContentUri { get; } = Android.Net.Uri.Parse("content://com.android.contacts/data/emails");
            }
        }

        public static class Contacts
        {
            public static class InterfaceConsts
            {
                public const string DisplayName = "display_name";
            }
        }

        public static class Data
        {
            public static class InterfaceConsts
            {
                public const string Data1 = "data1";
            }
        }
    }
}

namespace Android.App
{
    using Android.Content;
    using Android.OS;

    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
    }

    public class Application : Context
    {
        /// <summary>
        /// The application's context; the activity running the app.
        /// </summary>
        public static Context Context { get; internal set; }
    }

    public class Service : Context
    {
    }

    public enum NotificationImportance
    {
        Default = 3
    }

    public class NotificationChannel
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }
        public string Name { get; }
    }

    /// <summary>
    /// A notification on the device's shade.
    /// </summary>
    public class Notification
    {
        public string ChannelId { get; internal set; }
        public int SmallIcon { get; internal set; }
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public bool AutoCancel { get; internal set; }
    }

    public class KeyguardManager : Java.Lang.Object
    {
        /// <summary>
        /// The device has a screen lock.
        /// </summary>
        public bool IsKeyguardSecure => true;
    }

    public class Activity : Context
    {
        /// <summary>
        /// The activities this one started, with their request codes; an activity that answers
        /// hands its result to FinishActivityForResult.
        /// </summary>
        public static readonly List<(Intent intent, int requestCode)> StartedActivities = new List<(Intent, int)>();

        public bool IsFinishing { get; private set; }

        /// <summary>
        /// What Android does when it starts the activity.
        /// </summary>
        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
            Application.Context = this;
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }

        public void Finish() => IsFinishing = true;

        public void StartActivity(Intent intent) => StartedActivities.Add((intent, -1));

        /// <summary>
        /// The camera and the gallery answer at once with the phone's one picture, a small teal
        /// PNG: the camera writes it where the app asked, the gallery hands back its file.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            StartedActivities.Add((intent, requestCode));
            var target = intent.Extras.TryGetValue(Intent.ExtraIntent, out var inner) ? (Intent)inner : intent;
            if (target.Action == Intent.ActionGetContent || target.Action == Android.Provider.MediaStore.ActionImageCapture)
            {
                var file = target.Extras.TryGetValue(Android.Provider.MediaStore.ExtraOutput, out var output) ? ((Android.Net.Uri)output).Path
                    : Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "DCIM", "photo.png");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                using (var picture = new SkiaSharp.SKBitmap(64, 48))
                {
                    picture.Erase(SkiaSharp.SKColors.Teal);
                    File.WriteAllBytes(file, picture.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100).ToArray());
                }
                FinishActivityForResult(requestCode, Result.Ok, output == null ? new Intent(Intent.ActionView, Android.Net.Uri.FromFile(new Java.IO.File(file))) : null);
            }
        }

        /// <summary>
        /// What the started activity does when it is done: its result reaches OnActivityResult
        /// on the main thread.
        /// </summary>
        public void FinishActivityForResult(int requestCode, Result resultCode, Intent data) =>
            Looper.MainLooper.Post(() => OnActivityResult(requestCode, resultCode, data));
    }
}

namespace Android.Views
{
    /// <summary>
    /// An Android view. Nothing is drawn; a layout keeps the views it is asked for by id.
    /// </summary>
    public class View : Java.Lang.Object
    {
        readonly Dictionary<int, View> _children = new Dictionary<int, View>();

        public event EventHandler Click;

        public T FindViewById<T>(int id) where T : View, new()
        {
            if (!_children.TryGetValue(id, out var view))
            {
                _children[id] = view = new T();
            }
            return (T)view;
        }

        /// <summary>
        /// A tap on the view.
        /// </summary>
        public void PerformClick() => Click?.Invoke(this, EventArgs.Empty);
    }

    public class ViewGroup : View
    {
    }

    public class LayoutInflater
    {
        /// <summary>
        /// The views of layout resource; the ones looked up by id come into being on the first
        /// look-up.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => new ViewGroup();
    }
}

namespace Android.Widget
{
    public class TextView : Android.Views.View
    {
        public string Text { get; set; }
    }

    public class Button : TextView
    {
    }
}

namespace Android.Webkit
{
    /// <summary>
    /// A web view keeps the address it was told to load; nothing is fetched or drawn.
    /// </summary>
    public class WebView : Java.Lang.Object
    {
        public WebView(Android.Content.Context context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public string Url { get; private set; }

        public WebViewClient Client { get; private set; }

        public void StopLoading()
        {
        }

        public void SetWebViewClient(WebViewClient client) => Client = client;

        public void LoadUrl(string url) => Url = url;

        /// <summary>
        /// The user taps a link to url in the page shown; the client may keep it from loading.
        /// </summary>
        public void ClickLink(string url)
        {
            if (Client?.ShouldOverrideUrlLoading(this, url) != true)
            {
                LoadUrl(url);
            }
        }
    }

    public class WebSettings
    {
        public bool AllowFileAccess { get; set; }
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool DisplayZoomControls { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool UseWideViewPort { get; set; }
    }

    public class WebViewClient
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
    }

    public interface IValueCallback
    {
    }

    /// <summary>
    /// The web views' cookies, in memory, by address.
    /// </summary>
    public class CookieManager
    {
        readonly Dictionary<string, Dictionary<string, string>> _cookies = new Dictionary<string, Dictionary<string, string>>();

        public static CookieManager Instance { get; } = new CookieManager();

        public void RemoveAllCookies(IValueCallback callback)
        {
            lock (_cookies)
            {
                _cookies.Clear();
            }
        }

        /// <summary>
        /// Sets one "name=value" cookie; an empty value removes it.
        /// </summary>
        public void SetCookie(string url, string value)
        {
            var parts = value.Split(';')[0].Split(new[] { '=' }, 2);
            lock (_cookies)
            {
                if (!_cookies.TryGetValue(url, out var jar))
                {
                    _cookies[url] = jar = new Dictionary<string, string>();
                }
                if (parts.Length < 2 || parts[1] == string.Empty)
                {
                    jar.Remove(parts[0].Trim());
                }
                else
                {
                    jar[parts[0].Trim()] = parts[1];
                }
            }
        }

        public void Flush()
        {
        }

        /// <summary>
        /// "name=value; name2=value2", or null when there are none.
        /// </summary>
        public string GetCookie(string url)
        {
            lock (_cookies)
            {
                return _cookies.TryGetValue(url, out var jar) && jar.Count > 0 ? string.Join("; ", jar.Select(c => $"{c.Key}={c.Value}")) : null;
            }
        }
    }
}

namespace Android.Hardware.Fingerprints
{
    public enum FingerprintState
    {
        ErrorCanceled = 5,
        ErrorLockout = 7,
        ErrorUserCanceled = 10
    }
}

namespace Android.Security.Keystore
{
    [Flags]
    public enum KeyStorePurpose
    {
        Encrypt = 1,
        Decrypt = 2
    }

    public class KeyPermanentlyInvalidatedException : Exception
    {
    }

    public class KeyGenParameterSpec : Java.Security.Spec.IAlgorithmParameterSpec
    {
        KeyGenParameterSpec(string alias)
        {
            Alias = alias;
        }

        public string Alias { get; }

        public class Builder
        {
            readonly string _alias;

            public Builder(string alias, KeyStorePurpose purposes)
            {
                _alias = alias;
            }

            public Builder SetBlockModes(params string[] modes) => this;

            public Builder SetEncryptionPaddings(params string[] paddings) => this;

            public Builder SetUserAuthenticationRequired(bool required) => this;

            public KeyGenParameterSpec Build() => new KeyGenParameterSpec(_alias);
        }
    }
}

namespace Android.Icu.Util
{
    /// <summary>
    /// A locale, backed by the .NET culture of the same name.
    /// </summary>
    public class ULocale
    {
        internal ULocale(CultureInfo culture)
        {
            Culture = culture;
        }

        internal CultureInfo Culture { get; }

        public string Language => Culture.TwoLetterISOLanguageName;

        public string Country => new RegionInfo(Culture.Name).TwoLetterISORegionName;

        public static ULocale[] GetAvailableLocales() =>
            CultureInfo.GetCultures(CultureTypes.SpecificCultures).Where(c => c.Name.Contains("-")).Select(c => new ULocale(c)).ToArray();
    }

    public class Currency
    {
        Currency(string code)
        {
            CurrencyCode = code;
        }

        public string CurrencyCode { get; }

        public static Currency GetInstance(ULocale locale) => new Currency(new RegionInfo(locale.Culture.Name).ISOCurrencySymbol);
    }
}

namespace Android.Icu.Text
{
    using Android.Icu.Util;

    public class NumberFormat
    {
        readonly ULocale _locale;

        NumberFormat(ULocale locale)
        {
            _locale = locale;
        }

        public static NumberFormat GetCurrencyInstance(ULocale locale) => new NumberFormat(locale);

        public Currency Currency { get; set; }

        /// <summary>
        /// The amount in the locale's currency format.
        /// </summary>
        public string Format(double amount) => amount.ToString("C", _locale.Culture);
    }
}
