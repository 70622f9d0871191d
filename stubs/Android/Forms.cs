// Stand-in for Xamarin.Forms' Android platform: it answers what Xamarin.Forms asks of a platform,
// shows pages by sending them Appearing and Disappearing, and answers alerts, but draws nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>
        /// Every alert shown, as "title: message", in order.
        /// </summary>
        public static List<string> Alerts { get; } = new List<string>();

        /// <summary>
        /// The user's answer to the next alerts: true taps the accept button.
        /// </summary>
        public static bool AlertAnswer { get; set; }

        public static bool IsInitialized { get; private set; }

        public static void Init(Android.Content.Context activity, Bundle bundle)
        {
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlags(new List<string>());
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            if (!IsInitialized)
            {
                MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Forms), Page.AlertSignalName, (page, alert) =>
                {
                    lock (Alerts)
                    {
                        Alerts.Add($"{alert.Title}: {alert.Message}");
                    }
                    var accepted = AlertAnswer && alert.Accept != null;
                    Console.WriteLine($"[alert] {alert.Title}: {alert.Message} -> {(accepted ? alert.Accept : alert.Cancel)}");
                    alert.SetResult(accepted);
                });
            }
            IsInitialized = true;
        }

        /// <summary>
        /// Screen size and scaling are fixed values here, whatever the device; Xamarin.Forms on
        /// Android reads them from the display.
        /// </summary>
        private class PhoneInfo : Internals.DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 2340);
            public override Size ScaledScreenSize => new Size(392.7, 850.9);
            public override double ScalingFactor => 2.75;
        }

        private class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                return new ResourceDictionary();
            }
        }

        private class PlainTicker : Ticker
        {
            /// <summary>
            /// Neither method starts or stops anything, so this ticker never fires and Forms
            /// animations driven by it do not advance, unlike the Android ticker, which runs on the
            /// platform's animation timer.
            /// </summary>
            protected override void EnableTimer()
            {
            }

            protected override void DisableTimer()
            {
            }
        }

        private class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => false;

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// Always Light here; on Android, Xamarin.Forms follows the system's night mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action)
            {
                // Runs the action at once on the calling thread, where Android posts it to the
                // main thread's queue to run later.
                action();
            }

            public Ticker CreateTicker()
            {
                return new PlainTicker();
            }

            public Assembly[] GetAssemblies()
            {
                return AppDomain.CurrentDomain.GetAssemblies();
            }

            public string GetHash(string input)
            {
                return GetMD5Hash(input);
            }

            public string GetMD5Hash(string input)
            {
                return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                // Ignores targetElementType and useOldSizes, unlike Xamarin.Forms on Android,
                // where useOldSizes selects another table of sizes.
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: case NamedSize.Caption: return 12;
                    case NamedSize.Medium: case NamedSize.Body: return 16;
                    case NamedSize.Large: return 20;
                    case NamedSize.Subtitle: return 18;
                    case NamedSize.Title: return 22;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name)
            {
                return Color.Default;
            }

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                using var client = new HttpClient();
                return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
            }

            public IIsolatedStorageFile GetUserStoreForApplication()
            {
                throw new NotSupportedException("No isolated storage on the stand-in platform.");
            }

            public void OpenUriAction(Uri uri)
            {
                // Only prints the address; on Android the address is handed to another app to
                // open.
                Console.WriteLine($"[device] open {uri}");
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                // Callbacks run on thread-pool threads, one interval apart; on Android they run on
                // the main thread.
                timer = new Timer(_ =>
                {
                    if (!callback())
                    {
                        timer.Dispose();
                    }
                }, null, interval, interval);
            }

            public void QuitApplication()
            {
            }

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                // Every view measures as zero here, whereas Xamarin.Forms on Android measures the
                // native view.
                return new SizeRequest(Size.Zero);
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Shows the application's MainPage and the pages its navigation pages push, and hands the
    /// activity's life cycle on to the application.
    /// </summary>
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        /// <summary>
        /// Every page shown, by type name, in order.
        /// </summary>
        public static List<string> PagesShown { get; } = new List<string>();

        private Application _application;

        protected void LoadApplication(Application application)
        {
            _application = application;
            application.PropertyChanging += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                {
                    application.MainPage?.SendDisappearing();
                }
            };
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                {
                    Show(application.MainPage);
                }
            };
            application.SendStart();
            Show(application.MainPage);
        }

        protected override void OnPause()
        {
            base.OnPause();
            _application?.SendSleep();
        }

        protected override void OnResume()
        {
            base.OnResume();
            _application?.SendResume();
        }

        private static void Show(Page page)
        {
            if (page == null)
            {
                return;
            }
            if (page is NavigationPage navigationPage)
            {
                navigationPage.Pushed += (sender, e) => Swap(navigationPage.Navigation.NavigationStack.Reverse().Skip(1).FirstOrDefault(), e.Page);
                navigationPage.Popped += (sender, e) => Swap(e.Page, navigationPage.CurrentPage);
                navigationPage.PoppedToRoot += (sender, e) => Swap((e as PoppedToRootEventArgs)?.PoppedPages.LastOrDefault(), navigationPage.CurrentPage);
            }
            Render(page);
            Console.WriteLine($"[screen] {Describe(page)}");
            lock (PagesShown)
            {
                PagesShown.Add(Describe(page));
            }
            page.SendAppearing();
        }

        private static void Swap(Page leaving, Page coming)
        {
            leaving?.SendDisappearing();
            Render(coming);
            Console.WriteLine($"[screen] {coming.GetType().Name}");
            lock (PagesShown)
            {
                PagesShown.Add(coming.GetType().Name);
            }
            coming.SendAppearing();
        }

        /// <summary>
        /// Marks the element and all inside it as having a native view, as renderers do, so that
        /// alerts show and layouts run.
        /// </summary>
        private static void Render(Element element)
        {
            if (element is VisualElement visualElement && !visualElement.IsPlatformEnabled)
            {
                visualElement.IsPlatformEnabled = true;
                element.DescendantAdded += (sender, e) => Render(e.Element);
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                Render(child);
            }
        }

        private static string Describe(Page page)
        {
            return page is NavigationPage navigationPage ? navigationPage.CurrentPage.GetType().Name : page.GetType().Name;
        }
    }
}
