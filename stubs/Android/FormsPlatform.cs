// Stand-in for Xamarin.Forms.Platform.Android: the part of Xamarin.Forms that runs an app on
// Android. Nothing is drawn. Forms.Init installs platform services whose main thread is the
// Looper; FormsAppCompatActivity.LoadApplication starts the app and, after every message of the
// main thread, tells the pages that came into or went out of view, as a screen would, creates the
// renderers registered for the views shown, and keeps the alerts and action sheets the app shows
// until somebody answers them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.WebView), typeof(WebViewRenderer))]
namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static void SetFlags(params string[] flags)
        {
            Device.SetFlags(flags);
        }

        public static void Init(Android.Content.Context activity, Bundle bundle)
        {
            Device.PlatformServices = new AndroidPlatformServices();
            // The idiom is always Phone in this stub, while Xamarin.Forms on Android reports
            // Tablet on a device whose smallest screen width is at least 600 dp.
            Device.SetIdiom(TargetIdiom.Phone);
            Device.Info = new AndroidDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            // Registers the renderers and the [assembly: Dependency] services of the loaded
            // assemblies.
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms
{
    /// <summary>
    /// Registers a renderer for the views of a type, as [assembly: ExportRenderer(...)].
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    using global::Android.App;
    using global::Android.Content;

    class AndroidDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// The screen sizes and scaling factor are fixed in this stub, as one 1080 by 2280 pixel
        /// screen at 2.625, while Xamarin.Forms reads them from the device's display metrics.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 2280);
        public override Size ScaledScreenSize => new Size(411, 868);
        public override double ScalingFactor => 2.625;
    }

    class SystemResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// Gives an empty dictionary in this stub, unlike Xamarin.Forms, which fills it with the
        /// platform's text styles, so the Device.Styles keys find no system style here.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    class AndroidPlatformServices : IPlatformServices
    {
        static readonly HttpClient Http = new HttpClient();

        public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light in this stub, while Xamarin.Forms follows the system's night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => Looper.MainLooper.Post(action);

        public Ticker CreateTicker() => new LooperTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// Android's text sizes, in units.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await Http.GetAsync(uri, cancellationToken);
            return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync() : null;
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStorage();

        /// <summary>
        /// Opens the address in the app that handles it, as an Android view intent.
        /// </summary>
        public void OpenUriAction(Uri uri) =>
            ((Activity)global::Android.App.Application.Context).StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri.ToString())));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Looper.MainLooper.PostDelayed(() =>
            {
                if (callback())
                {
                    StartTimer(interval, callback);
                }
            }, interval);
        }

        public void QuitApplication()
        {
        }

        /// <summary>
        /// Without a screen views measure as a line of text.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Min(widthConstraint, 100), Math.Min(heightConstraint, 20)));
    }

    /// <summary>
    /// The app's own files, where Forms caches images: a folder of the app's data.
    /// </summary>
    class IsolatedStorage : IIsolatedStorageFile
    {
        static string Root => Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData, System.Environment.SpecialFolderOption.Create), "isolated");

        static string Full(string path) => Path.Combine(Root, path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
    }

    /// <summary>
    /// Animation frames, sixty a second, on the main thread.
    /// </summary>
    class LooperTicker : Ticker
    {
        bool _running;

        protected override void EnableTimer()
        {
            _running = true;
            Tick();
        }

        protected override void DisableTimer() => _running = false;

        void Tick()
        {
            Looper.MainLooper.PostDelayed(() =>
            {
                if (_running)
                {
                    SendSignals();
                    Tick();
                }
            }, TimeSpan.FromMilliseconds(16));
        }
    }

    public class FormsAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        static readonly PropertyInfo IsPlatformEnabled = typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        readonly ConditionalWeakTable<VisualElement, object> _renderers = new ConditionalWeakTable<VisualElement, object>();
        List<Page> _visible = new List<Page>();

        public static int ToolbarResource { get; set; }

        public static int TabLayoutResource { get; set; }

        /// <summary>
        /// The alerts, action sheets and prompts showing, oldest first; each goes when answered.
        /// </summary>
        public static List<object> Dialogs { get; } = new List<object>();

        public Xamarin.Forms.Application App { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        static FormsAppCompatActivity _running;

        /// <summary>
        /// The renderer of a view shown by the running activity, if it has one.
        /// </summary>
        public static IVisualElementRenderer GetRenderer(VisualElement element) =>
            _running != null && _running._renderers.TryGetValue(element, out var renderer) ? (IVisualElementRenderer)renderer : null;

        protected void LoadApplication(Xamarin.Forms.Application application)
        {
            // An activity created again takes over from the one before.
            if (_running != null)
            {
                Looper.MainLooper.Idle -= _running.Redraw;
                MessagingCenter.Unsubscribe<Page, AlertArguments>(_running, "Xamarin.SendAlert");
                MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(_running, "Xamarin.ShowActionSheet");
                MessagingCenter.Unsubscribe<Page, PromptArguments>(_running, "Xamarin.SendPrompt");
            }
            _running = this;
            lock (Dialogs)
            {
                Dialogs.Clear();
            }
            App = application;
            Xamarin.Forms.Application.Current = application;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, "Xamarin.SendAlert", (page, args) => Show(args, args.Result.Task));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, "Xamarin.ShowActionSheet", (page, args) => Show(args, args.Result.Task));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, "Xamarin.SendPrompt", (page, args) => Show(args, args.Result.Task));
            Looper.MainLooper.Idle += Redraw;
            Looper.MainLooper.Post(() => application.SendStart());
        }

        static void Show(object dialog, Task answered)
        {
            lock (Dialogs)
            {
                Dialogs.Add(dialog);
            }
            answered.ContinueWith(t =>
            {
                lock (Dialogs)
                {
                    Dialogs.Remove(dialog);
                }
            }, TaskContinuationOptions.ExecuteSynchronously);
        }

        /// <summary>
        /// The pages in view: the main page, and inside a container the pages it shows (both
        /// panes of a master-detail page), then the popups.
        /// </summary>
        IEnumerable<Page> Visible(Page page)
        {
            if (page == null)
            {
                yield break;
            }
            yield return page;
            IEnumerable<Page> children = page is MasterDetailPage md ? new[] { md.Master, md.Detail }
                : page is IPageContainer<Page> container ? new[] { container.CurrentPage }
                : new Page[0];
            foreach (var child in children.SelectMany(Visible))
            {
                yield return child;
            }
        }

        void Redraw()
        {
            if (App == null)
            {
                return;
            }
            var now = Visible(App.MainPage).Concat(Rg.Plugins.Popup.Extensions.NavigationExtension.PopupStack).Distinct().ToList();
            foreach (var gone in _visible.Except(now).Reverse())
            {
                gone.SendDisappearing();
            }
            foreach (var shown in now.Except(_visible))
            {
                // A page on the screen is one the platform renders, which lets it show alerts.
                IsPlatformEnabled.SetValue(shown, true);
                shown.SendAppearing();
            }
            _visible = now;
            foreach (var element in now.SelectMany(p => ((IElementController)p).LogicalChildren.Concat(Descendants(p))).OfType<VisualElement>())
            {
                CreateRenderer(element);
            }
        }

        static IEnumerable<Element> Descendants(Element element) =>
            ((IElementController)element).LogicalChildren.SelectMany(c => new[] { c }.Concat(c is Page ? new Element[0] : Descendants(c)));

        /// <summary>
        /// Gives a view shown the renderer registered for its type, once.
        /// </summary>
        void CreateRenderer(VisualElement element)
        {
            if (_renderers.TryGetValue(element, out _))
            {
                return;
            }
            var type = Registrar.Registered.GetHandlerType(element.GetType());
            if (type == null || !typeof(IVisualElementRenderer).IsAssignableFrom(type))
            {
                _renderers.Add(element, null);
                return;
            }
            var renderer = (IVisualElementRenderer)Activator.CreateInstance(type, this);
            _renderers.Add(element, renderer);
            renderer.SetElement(element);
        }
    }

    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }

        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    /// <summary>
    /// Follows a Forms view: OnElementChanged when it gets one, OnElementPropertyChanged when a
    /// property of it changes.
    /// </summary>
    public abstract class VisualElementRenderer<TElement> : IVisualElementRenderer, IRegisterable where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context)
        {
            Context = context;
        }

        protected Context Context { get; }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        public void SetElement(VisualElement element)
        {
            var old = Element;
            if (old != null)
            {
                old.PropertyChanged -= OnElementPropertyChanged;
            }
            Element = (TElement)element;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, Element));
            Element.PropertyChanged += OnElementPropertyChanged;
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : Java.Lang.Object
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control) => Control = control;
    }

    /// <summary>
    /// Shows a Forms web view in an Android web view, which loads the view's address.
    /// </summary>
    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
    {
        public WebViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
            {
                SetNativeControl(new global::Android.Webkit.WebView(Context));
                Control.SetWebViewClient(GetWebViewClient());
            }
            Load();
        }

        protected virtual global::Android.Webkit.WebViewClient GetWebViewClient() => new FormsWebViewClient(this);

        /// <summary>
        /// Tells the Forms view of each link the page follows; the view's handlers can cancel it.
        /// </summary>
        class FormsWebViewClient : global::Android.Webkit.WebViewClient
        {
            readonly WebViewRenderer _renderer;

            public FormsWebViewClient(WebViewRenderer renderer)
            {
                _renderer = renderer;
            }

            public override bool ShouldOverrideUrlLoading(global::Android.Webkit.WebView view, string url)
            {
                var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
                ((IWebViewController)_renderer.Element).SendNavigating(args);
                return args.Cancel;
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == WebView.SourceProperty.PropertyName)
            {
                Load();
            }
        }

        void Load()
        {
            if (Element.Source is UrlWebViewSource url && !string.IsNullOrEmpty(url.Url))
            {
                Control.LoadUrl(url.Url);
            }
        }
    }
}
