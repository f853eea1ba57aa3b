// Stand-in for Xamarin.Essentials FileSystem: the app's folders under LocalApplicationData, named
// after the entry assembly. Paths are worked out on each call, so a changed HOME takes effect.
using System;
using System.IO;
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        /// <summary>
        /// The app's own data folder; it is made when something is first written there.
        /// </summary>
        public static string AppDataDirectory => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), Assembly.GetEntryAssembly().GetName().Name);

        public static string CacheDirectory => Path.Combine(AppDataDirectory, "Cache");
    }
}
