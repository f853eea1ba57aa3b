// Stand-in for Xamarin.Essentials AppInfo: name and version of the assembly holding the running
// Xamarin.Forms Application (the entry assembly while there is none). This device has no system
// settings page for the app, so ShowSettingsUI opens nothing.
using System.Reflection;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        static AssemblyName App => (Application.Current?.GetType().Assembly ?? Assembly.GetEntryAssembly()).GetName();

        public static string Name => App.Name;

        public static string VersionString => App.Version.ToString();

        public static void ShowSettingsUI()
        {
        }
    }
}
