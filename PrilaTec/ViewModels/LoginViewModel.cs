/*
 * Signs the user in and moves on to the main page. It checks that a user name and password are
 * filled in, that the API is reachable and new enough, and that the login call succeeds. It then
 * lets the user pick a company, loads that user's record and navigates away. Both commands depend
 * on CanNavigate, which Login and SettingsPage clear while they run, so repeated taps are ignored
 * until they finish. Failures reach the user as alert dialogs with the exception text. The user
 * name is read from SharedClass.Settings.LastUsed.User; only the password is held here.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Midavo.Extensions;
using Prism.Navigation;
using PrilaTec.Classes;
using Midavo.API.Fact.Client;
using Midavo.API.Fact.Client.Entities;
using Prism.Commands;
using System.Net.Http;

namespace PrilaTec.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {

        string _Password;
        protected IDialogService _dialogService { get; private set; }

        public string Password
        {
            get => _Password;
            // SetProperty raises change notification only when the value actually changes.
            set { SetProperty(ref _Password, value); }
        }

        public DelegateCommand SettingsPageCommand { get; private set; }
        public DelegateCommand LoginCommand { get; private set; }


        public LoginViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService)
        {
            Title = "Login";

            _dialogService = dialogService;

            // ObservesCanExecute re-queries CanNavigate whenever that property raises a change,
            // enabling or disabling the bound control.
            SettingsPageCommand = new DelegateCommand(() =>
            {
                SettingsPage();
            })
            .ObservesCanExecute(() => CanNavigate);

            // DelegateCommand takes a plain Action, so this lambda is async void; Login catches
            // its own exceptions, so none escape here.
            LoginCommand = new DelegateCommand(async () =>
            {
                await Login();
            }).ObservesCanExecute(() => CanNavigate);
        }

        /// <summary>
        /// Returns true only after every step succeeds and navigation has been awaited. CheckLogin
        /// either returns true or throws, so any failure ends in the catch and returns false.
        /// </summary>
        public async Task<bool> Login()
        {
            try
            {
                IsBusy = true;
                CanNavigate = false;

                // The using block disposes the loading dialog on every exit path, including
                // exceptions.
                using (var loDialog = Dialogs.Loading("A efetuar login...", null, null, true, null))
                {
                    if (await CheckLogin())
                    {
                        loDialog.Title = "A selecionar empresa...";
                        // The loading dialog is hidden so it does not cover the company selection
                        // dialog, and is shown again afterwards.
                        loDialog.Hide();

                        if (!await SharedClass.SelectCompany(_dialogService)) throw new Exception("Não foi possivel selecionar a empresa");

                        loDialog.Show();

                        // Needs Session.Company.Code, so it must run after company selection; a
                        // null response or a null Return leaves User null.
                        SharedClass.Session.User = (await SharedClass.APIService.Users.Get(SharedClass.Session.Company.Code, SharedClass.Settings.LastUsed.User))?.Return;

                        if (SharedClass.Session.User == null)
                            throw new Exception("Não foi possivel definir o utilizador");

                        loDialog.Title = "A finalizar login...";


                        // The leading slash makes this an absolute Prism navigation that replaces
                        // the stack, so Back does not return to the login page.
                        await NavigationService.NavigateAsync("/nav/MainPage");

                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                await Dialogs.AlertAsync(ex.Message, "ERRO");
            }
            finally
            {
                // Runs on success as well, after navigation, so the commands are re-enabled on
                // every path.
                IsBusy = false;
                CanNavigate = true;
            }

            return false;
        }

        public async Task<bool> CheckLogin()
        {
            // Validation problems are raised as exceptions so that Login shows their text in its
            // alert.
            if (string.IsNullOrEmpty(SharedClass.Settings.LastUsed.User)) throw new Exception("Por favor preencha o utilizador");
            if (string.IsNullOrEmpty(Password)) throw new Exception("Por favor preencha a password");

            if ((await SharedClass.APIService.IsConnected()).Return == true)
            {
                // The message shows both the current and the minimum version.
                if (SharedClass.APIService.Version < SharedClass.Settings.API.MinimumVersion)
                    throw new Exception(
                        "Necessária atualização da API:\n\r"
                        + "\n\r" + $"      Versão atual: {SharedClass.APIService.Version}\n\r"
                        + $"      Versão mínima: {SharedClass.Settings.API.MinimumVersion}");

                Midavo.API.Fact.Client.Result<bool> loReq = await SharedClass.APIService.Login.Do(SharedClass.Settings.LastUsed.User, Password);

                if (loReq.Status == StatusEnum.Ok) return true;
                else throw new Exception(loReq?.Errors?.FirstOrDefault()?.Message);
            }
            else
                throw new Exception("Não foi possível verificar a ligação ao WebService");
        }

        public async void SettingsPage()
        {
            // CanNavigate stays false until navigation completes, blocking both commands
            // meanwhile.
            CanNavigate = false;
            await NavigationService.NavigateAsync("Settings");
            CanNavigate = true;
        }
    }

}
