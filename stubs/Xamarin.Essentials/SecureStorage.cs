// Stand-in for Xamarin.Essentials SecureStorage: values kept in securestorage.json in the app data
// folder (this stand-in device has no key store).
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        static readonly KeyValueFile Store = new KeyValueFile("securestorage.json");

        /// <summary>
        /// The value kept for the key, or null when there is none.
        /// </summary>
        public static Task<string> GetAsync(string key)
        {
            return Task.FromResult(Store.Get(key));
        }

        public static Task SetAsync(string key, string value)
        {
            Store.Set(key, value);
            return Task.CompletedTask;
        }
    }
}
