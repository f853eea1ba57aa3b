/*
 * Remembers the last user and company code in Preferences under keys prefixed with "LastUsed.",
 * returning an empty string when nothing is stored.
 */
using Prism.Mvvm;
using Xamarin.Essentials;

namespace PrilaTec.Classes.Setting
{
    public class LastUsed: BindableBase
    {
        public string User { get => Preferences.Get($"{nameof(LastUsed)}.{nameof(User)}", string.Empty); set => Preferences.Set($"{nameof(LastUsed)}.{nameof(User)}", value); }
       
        public string CompanyCode { get => Preferences.Get($"{nameof(LastUsed)}.{nameof(CompanyCode)}", string.Empty); set => Preferences.Set($"{nameof(LastUsed)}.{nameof(CompanyCode)}", value); }
    }
}
