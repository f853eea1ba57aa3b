// Stand-in for the Android platform's set-up (Forms.Init): the main-thread loop, Device.PlatformServices,
// Device.Info and the DependencyService registrations Xamarin.Forms and the app look up.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Midavo.Mobile.Extensions.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    /// <summary>
    /// Sets up Xamarin.Forms to run without a device and runs work on its main thread.
    /// </summary>
    public static class Platform
    {
        static readonly object _lock = new object();

        /// <summary>
        /// The main thread; set by Init.
        /// </summary>
        public static MainLoop Loop { get; private set; }

        /// <summary>
        /// Starts the main loop and fills Device and DependencyService; later calls do nothing.
        /// </summary>
        public static void Init()
        {
            lock (_lock)
            {
                if (Loop != null)
                    return;
                Loop = new MainLoop();
                Device.PlatformServices = new Services();
                Device.Info = new Info();
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
                DependencyService.RegisterSingleton<IPrintService>(new PrintService());
            }
        }

        /// <summary>
        /// Creates the application on the main thread, starts it as the Android activity does and
        /// waits until it settles.
        /// </summary>
        public static Application Start(Func<Application> create)
        {
            Init();
            var app = RunOnMain(() =>
            {
                var created = create();
                created.SendStart();
                return created;
            });
            WaitIdle();
            return app;
        }

        /// <summary>
        /// Runs the action on the main thread and returns when it has returned.
        /// </summary>
        public static void RunOnMain(Action action) => Loop.Send(_ => action(), null);

        /// <summary>
        /// Runs the function on the main thread and returns its result (a Task may still be running;
        /// it continues on the main thread).
        /// </summary>
        public static T RunOnMain<T>(Func<T> func)
        {
            T result = default;
            Loop.Send(_ => result = func(), null);
            return result;
        }

        /// <summary>
        /// Returns once the main thread has had no work for quietMs and, unless a new modal page
        /// (an alert, a dialog) asks for input or the loop has been quiet for 3 s, no async handler
        /// runs and no Loading shows; at most after 60 s. Throws what work on the main thread let
        /// escape. Not to be called on the main thread.
        /// </summary>
        public static void WaitIdle(int quietMs = 300)
        {
            var start = Environment.TickCount64;
            var modal = TopModal();
            while (Environment.TickCount64 - start < 60000)
            {
                var quiet = Loop.QuietFor;
                var asking = TopModal() is Page page && page != modal;
                var waiting = (Loop.Operations > 0 || UserDialogs.Loadings.Length > 0) && !asking && quiet < 3000;
                if (quiet >= quietMs && !waiting)
                    break;
                Thread.Sleep(20);
            }
            Loop.ThrowError();
        }

        static Page TopModal() => Application.Current?.MainPage?.Navigation.ModalStack.LastOrDefault();

        class Services : IPlatformServices
        {
            public bool IsInvokeRequired => !Loop.IsCurrent;

            public string RuntimePlatform => Device.Android;

            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => Loop.Post(_ => action(), null);

            public Ticker CreateTicker() => new LoopTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10,
                NamedSize.Caption => 12,
                NamedSize.Small => 14,
                NamedSize.Medium => 17,
                NamedSize.Large => 22,
                NamedSize.Title => 24,
                _ => 16
            };

            public Color GetNamedColor(string name) => Color.Default;

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);

            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("No isolated storage in the text host.");

            public void OpenUriAction(Uri uri) => Console.WriteLine("open: " + uri);

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                BeginInvokeOnMainThread(() => _ = Repeat());

                // A Task method, not async void, so a running timer does not count as work in progress.
                async Task Repeat()
                {
                    do
                        await Task.Delay(interval);
                    while (callback());
                }
            }

            public void QuitApplication() => Environment.Exit(0);

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));
        }

        /// <summary>
        /// Animations end at their first tick: nothing is drawn.
        /// </summary>
        class LoopTicker : Ticker
        {
            bool _on;

            protected override void EnableTimer()
            {
                _on = true;
                Device.BeginInvokeOnMainThread(() => _ = Tick());
            }

            async Task Tick()
            {
                while (_on)
                {
                    SendFinish();
                    await Task.Delay(16);
                }
            }

            protected override void DisableTimer() => _on = false;
        }

        class Info : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(720, 1280);

            public override Size ScaledScreenSize => new Size(360, 640);

            public override double ScalingFactor => 2;
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}
