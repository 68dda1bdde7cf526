/*
 * Starts the app and checks its state at launch. The sign-in page is shown, each listed platform
 * service interface resolves through DependencyService, and PDFViewer is mapped to its Android
 * renderer. A second test reads a cookie back through the cookie service and formats one currency
 * amount for two countries.
 */
using System.Threading.Tasks;
using CyvaLio.Controls;
using CyvaLio.Droid.CustomRenderers.PDFViewer;
using CyvaLio.Helpers.DownloadManager;
using CyvaLio.Helpers.Interfaces;
using CyvaLio.Services.Biometric;
using CyvaLio.Services.Clipboard;
using CyvaLio.Services.CookieStorage;
using CyvaLio.Services.Currency;
using CyvaLio.Services.DarkMode;
using CyvaLio.Services.ImageCropper;
using CyvaLio.Services.MobileContacts;
using CyvaLio.Services.PushNotification;
using CyvaLio.Services.SecureStorage;
using CyvaLio.Services.WhatsApp;
using CyvaLio.ViewModels.SocialShare;
using CyvaLio.Views.Login;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace CyvaLio.Tests
{
    public class LaunchTests
    {
        [Fact]
        public async Task AppStartsAtSignInWithThePlatformServicesRegistered()
        {
            await using var app = await RunningApp.StartAsync();

            // The main page is set asynchronously after start-up, so the test polls for it.
            Assert.True(app.WaitFor(() => app.MainPage is LoginView));

            Assert.NotNull(DependencyService.Get<IClipboard>());
            Assert.NotNull(DependencyService.Get<ICookieStorage>());
            Assert.NotNull(DependencyService.Get<ICurrencyFormatter>());
            Assert.NotNull(DependencyService.Get<IDarkMode>());
            Assert.NotNull(DependencyService.Get<IBiometricAuthentication>());
            Assert.NotNull(DependencyService.Get<IImageCropperWrapper>());
            Assert.NotNull(DependencyService.Get<IContactsList>());
            Assert.NotNull(DependencyService.Get<IDownloader>());
            Assert.NotNull(DependencyService.Get<IResizeImageHelper>());
            Assert.NotNull(DependencyService.Get<IPushNotification>());
            Assert.NotNull(DependencyService.Get<ISecureStorage>());
            Assert.NotNull(DependencyService.Get<ISocialShare>());
            Assert.NotNull(DependencyService.Get<IWhatsApp>());
            // The Registrar lookup confirms the custom Android renderer handles PDFViewer.
            Assert.Equal(typeof(PDFViewerRenderer), Registrar.Registered.GetHandlerType(typeof(PDFViewer)));
        }

        [Fact]
        public async Task CookiesKeepTheirWholeValueAndACurrencyTakesEachCountrysFormat()
        {
            await using var app = await RunningApp.StartAsync();

            // The value ends in "==", which checks that the value is not cut off at an equals sign
            // inside it.
            Android.Webkit.CookieManager.Instance.SetCookie("https://shop.example", "session=a1b2==; path=/");
            Assert.Equal("a1b2==", DependencyService.Get<ICookieStorage>().GetAllCookies("https://shop.example")["session"]);

            var formatter = DependencyService.Get<ICurrencyFormatter>();
            // The same currency code takes each country's separators: a comma for thousands and a
            // dot for decimals for US, and the reverse for EC.
            Assert.Equal("$1,234.50", formatter.FormatCurrency(1234.5m, "USD", "US"));
            Assert.Equal("$1.234,50", formatter.FormatCurrency(1234.5m, "USD", "EC"));
        }
    }
}
