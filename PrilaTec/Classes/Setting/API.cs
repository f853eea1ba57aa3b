/*
 * Reads the API address and timeout from Xamarin.Essentials Preferences under the keys "API.URL"
 * and "API.Timeout" on each access, falling back to defaults when they are unset. MinimumVersion
 * returns a fixed version.
 */
using Prism.Mvvm;
using System;
using Xamarin.Essentials;

namespace PrilaTec.Classes.Setting
{
    public class API : BindableBase
    {
        public string URL { get => Preferences.Get($"{(nameof(API))}.{nameof(URL)}", "https://localhost:9000"); set => Preferences.Set($"{(nameof(API))}.{nameof(URL)}", value); }
        public int Timeout { get => Preferences.Get($"{(nameof(API))}.{nameof(Timeout)}", 30); set => Preferences.Set($"{(nameof(API))}.{nameof(Timeout)}", value); }

        public Version MinimumVersion => new Version(1, 2209, 1, 0);

    }

}
