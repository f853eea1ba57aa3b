using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PrilaTec.Tests
{
    /// <summary>
    /// Just enough of a platform for Xamarin.Forms controls and bindings to take values in tests:
    /// everything runs on the calling thread, DependencyService scans the loaded assemblies and
    /// named font sizes are fixed. Set it as Device.PlatformServices before a bindable value
    /// changes; the other platform calls are not needed.
    /// </summary>
    public class FormsPlatform : IPlatformServices
    {
        public bool IsInvokeRequired => false;
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;

        public OSAppTheme RequestedTheme => throw new NotImplementedException();
        public string RuntimePlatform => throw new NotImplementedException();
        public void BeginInvokeOnMainThread(Action action) => throw new NotImplementedException();
        public Ticker CreateTicker() => throw new NotImplementedException();
        public string GetHash(string input) => throw new NotImplementedException();
        public string GetMD5Hash(string input) => throw new NotImplementedException();
        public Color GetNamedColor(string name) => throw new NotImplementedException();
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotImplementedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotImplementedException();
        public void OpenUriAction(Uri uri) => throw new NotImplementedException();
        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotImplementedException();
        public void QuitApplication() => throw new NotImplementedException();
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotImplementedException();
    }
}
