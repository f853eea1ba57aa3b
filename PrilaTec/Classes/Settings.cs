/*
 * Acts as the root of the settings tree. It creates the last-used, application and API groups on
 * first access and returns the same instances afterwards, while each group reads its values from
 * Preferences.
 */
using Prism.Mvvm;
using Xamarin.Essentials;

namespace PrilaTec.Classes
{
    public class Settings: BindableBase
    {
        private Setting.LastUsed _lastUsed;
        public Setting.LastUsed LastUsed => _lastUsed ?? (_lastUsed = new Setting.LastUsed());

        private Setting.Application _Application;
        public Setting.Application Application => _Application ?? (_Application = new Setting.Application());

        private Setting.API _API;
        public Setting.API API => _API ?? (_API = new Setting.API());
    }
}
