// Stand-in for Xamarin.Essentials Preferences: values kept in preferences.json in the app data folder.
using System.Globalization;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly KeyValueFile Store = new KeyValueFile("preferences.json");

        public static string Get(string key, string defaultValue)
        {
            return Store.Get(key) ?? defaultValue;
        }

        public static int Get(string key, int defaultValue)
        {
            var value = Store.Get(key);
            return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public static bool Get(string key, bool defaultValue)
        {
            var value = Store.Get(key);
            return value == null ? defaultValue : bool.Parse(value);
        }

        /// <summary>
        /// A null value removes the key.
        /// </summary>
        public static void Set(string key, string value)
        {
            Store.Set(key, value);
        }

        public static void Set(string key, int value)
        {
            Store.Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void Set(string key, bool value)
        {
            Store.Set(key, value.ToString());
        }
    }
}
