/*
 * Drives the app end to end through the shared App fixture. Each test opens a page with Navigate
 * or logs in through the fixture, runs view-model commands inside Run, then checks the top page,
 * the messages in Shown, and the shared settings and session. The settings and session in
 * SharedClass are static and shared by every test in the collection, so tests that change them put
 * the old value back in a finally block. Each message asserted in Shown is answered with Tap on a
 * button text before the next step.
 */
using System.Linq;
using Midavo.API.Fact.Client.Entities;
using PrilaTec.Classes;
using PrilaTec.ViewModels;
using Xunit;
using static PrilaTec.Tests.AppFixture;

namespace PrilaTec.Tests
{
    /// <summary>
    /// Startup, login, the main menu and the settings page, run through the app as App joins them.
    /// </summary>
    [Collection("App")]
    public class AppStartTests
    {
        readonly AppFixture _App;

        /// <summary>
        /// Every test class in the App collection gets the same AppFixture, so these tests run one
        /// after another against one app and one server address.
        /// </summary>
        public AppStartTests(AppFixture App)
        {
            _App = App;
        }

        [Fact]
        public void StartupUpgradesTheDatabaseAndLandsOnLogin()
        {
            // After Startup the app must have moved on to Login, brought the database to
            // LAST_VERSION and filled DeviceID.
            Navigate("/nav/Startup");

            Assert.IsType<Views.Login>(Top);
            Assert.Equal(Database.LAST_VERSION, Database.CurrentVersion);
            Assert.False(string.IsNullOrEmpty(SharedClass.DeviceID));
        }

        [Fact]
        public void LoginRefusesMissingOrWrongCredentials()
        {
            Navigate("/nav/Login");
            var Login = ViewModel<LoginViewModel>();

            // The cases follow the order in which the checks are made: an empty user is reported
            // even though a password is filled, then an empty password, then a wrong pair. Each
            // message is dismissed with OK before the next attempt. At the end the page must still
            // be Login with CanNavigate true, so failed attempts leave it usable.
            foreach (var (User, Password, Message) in new[]
            {
                ("", "admin", "Por favor preencha o utilizador"),
                ("admin", "", "Por favor preencha a password"),
                ("admin", "errada", "Utilizador ou password inválidos"),
            })
            {
                Run(() =>
                {
                    // The user is set in the stored last-used settings, not on the view model,
                    // while the password is set on the view model.
                    SharedClass.Settings.LastUsed.User = User;
                    Login.Password = Password;
                    Login.LoginCommand.Execute();
                });
                Assert.Contains(Message, Shown);
                Tap("OK");
            }
            Assert.IsType<Views.Login>(Top);
            Assert.True(Login.CanNavigate);
        }

        [Fact]
        public void LoginWithTwoCompaniesAsksForOneAndPreselectsTheLast()
        {
            // Logs in choosing PRT24, which makes it the last company used.
            _App.Login(Company: "PRT24");

            Assert.IsType<Views.MainPage>(Top);
            Assert.Equal("admin", SharedClass.Session.User.Login);
            Assert.Equal("PRT24", SharedClass.Session.Company.Code);

            Navigate("/nav/Login");
            var Login = ViewModel<LoginViewModel>();
            // The second login keeps the same user and must open the Companies dialog with PRT24
            // already selected. Closing it with Fechar instead of choosing must report that no
            // company could be selected.
            Run(() =>
            {
                Login.Password = "admin";
                Login.LoginCommand.Execute();
            });
            Assert.Equal("PRT24", ViewModel<Dialogs.ViewModels.Companies>().Selected.Code);
            Tap("Fechar");
            Assert.Contains("Não foi possivel selecionar a empresa", Shown);
            Tap("OK");
        }

        [Fact]
        public void MenuReachesSettingsWhichChecksTheConnectionAndStoresASeries()
        {
            _App.Login();
            // APIStatus is read straight after opening Settings, so the connection has already
            // been checked by then; the version is the one the fixture's server reports.
            Run(() => ViewModel<MainPageViewModel>().NavigateToCommand.Execute("Settings"));

            var Settings = ViewModel<SettingsViewModel>();
            Assert.True(Settings.APIStatus.Connected);
            Assert.Equal("1.2209.1.0", Settings.APIStatus.Version);

            // The Entry argument asks for entry series: the dialog must list only
            // EntryInternalDocument series. Choosing the first one must store its Serie in
            // MaterialRequest.SerieEntry and return to Settings.
            Run(() => Settings.MaterialRequest_SeriesCommand.Execute("Entry"));
            var Series = ViewModel<Dialogs.ViewModels.SearchSeries>();
            DocumentSeries Serie = Series.Itens.First();
            Assert.All(Series.Itens, s => Assert.Equal(Document.DocumentTypeEnum.EntryInternalDocument, s.Type));
            Run(() => Series.SelectCommand.Execute(Serie));

            Assert.Equal(Serie.Serie, SharedClass.Settings.Application.MaterialRequest.SerieEntry);
            Assert.IsType<Views.Settings>(Top);

            // Clearing needs the Sim confirmation and leaves the database rebuilt at LAST_VERSION,
            // so later tests in the collection still find a current schema.
            Run(() => Settings.ClearDatabaseCommand.Execute());
            Tap("Sim");
            Assert.Equal(Database.LAST_VERSION, Database.CurrentVersion);
        }

        [Fact]
        public void AMistypedAddressShowsTheFailureAndCanBeCorrected()
        {
            Navigate("/nav/Settings");
            var Settings = ViewModel<SettingsViewModel>();
            // The bad URL lives in the shared settings, so finally puts the fixture's URL back
            // even when an assertion fails; otherwise every later test would call abc.
            try
            {
                Run(() =>
                {
                    SharedClass.Settings.API.URL = "abc";
                    Settings.CheckConnectionCommand.Execute();
                });
                Assert.False(Settings.APIStatus.IsChecking);
                // After a failed check IsChecking must be cleared, and the status falls back to
                // not connected with the version Desconhecida.
                Assert.Equal((false, "Desconhecida"), (Settings.APIStatus.Connected, Settings.APIStatus.Version));
            }
            finally
            {
                SharedClass.Settings.API.URL = _App.Url;
            }
            // Checking again with the restored URL shows that the failed state does not stick.
            Run(() => Settings.CheckConnectionCommand.Execute());
            Assert.True(Settings.APIStatus.Connected);
        }

        [Fact]
        public void ATimeoutChangedAfterLoginKeepsTheSession()
        {
            _App.Login();
            // The timeout changes only after login. The next API call must keep the session
            // instead of reporting Sessão expirada, and finally sets the value back to 30 for the
            // tests that follow.
            SharedClass.Settings.API.Timeout = 45;
            try
            {
                Run(() => ViewModel<MainPageViewModel>().NavigateToCommand.Execute("Requests"));
                Assert.DoesNotContain("Sessão expirada", Shown);
                Assert.IsType<Views.Requests.List>(Top);
            }
            finally
            {
                SharedClass.Settings.API.Timeout = 30;
            }
        }
    }
}
