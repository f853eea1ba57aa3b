/*
 * Holds the signed-in user and company as bindable state. Setting Company also saves its code as
 * the last used company code, or null when Company is null. Logout marks the API auth as expired
 * before clearing both.
 */
using Midavo.API.Fact.Client.Entities;
using Prism.Mvvm;

namespace PrilaTec.Classes
{
    public class Session: BindableBase
    {
        private User _User;
        public User User { get => _User; set => SetProperty(ref _User, value); }

        private Company _Company;
        public Company Company { get => _Company; set { SetProperty(ref _Company, value); SharedClass.Settings.LastUsed.CompanyCode = _Company?.Code; } }

        public void Logout()
        {
            SharedClass.APIService.Auth.SetExpired();
            User = null;
            Company = null;
        }
    }
}
