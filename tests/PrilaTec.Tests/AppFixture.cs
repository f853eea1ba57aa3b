using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using FormsHost;
using Microsoft.AspNetCore.Builder;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrilaTec.Tests
{
    /// <summary>
    /// The app as the host starts it: the host's platform, the API server stand-in in-process on a
    /// free loopback port set as the app's API address, and the app's data in a temporary folder.
    /// </summary>
    public sealed class AppFixture : IDisposable
    {
        readonly WebApplication _Server;

        public string Url { get; }

        public AppFixture()
        {
            string Data = Path.Combine(Path.GetTempPath(), "prilatec-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Data);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Data);
            Environment.SetEnvironmentVariable("HOME", Data);

            _Server = FactApi.Server.Build(new[] { "--urls", "http://127.0.0.1:0" });
            _Server.StartAsync().GetAwaiter().GetResult();
            Url = _Server.Urls.First();

            Platform.Init();
            SharedClass.Settings.API.URL = Url;
            Platform.Start(() => new App());
        }

        public void Dispose() => _Server.DisposeAsync().AsTask().GetAwaiter().GetResult();

        /// <summary>
        /// The page shown (a modal page first) and its view model.
        /// </summary>
        public static Page Top => Platform.RunOnMain(() => Screen.TopPage);

        public static T ViewModel<T>() => (T)Platform.RunOnMain(() => Screen.TopPage.BindingContext);

        public static string Shown => Screen.Show();

        /// <summary>
        /// Runs the work on the main thread and waits until the app settles.
        /// </summary>
        public static void Run(Func<Task> Work)
        {
            Platform.RunOnMain(Work);
            Platform.WaitIdle();
        }

        public static void Run(Action Work)
        {
            Platform.RunOnMain(Work);
            Platform.WaitIdle();
        }

        public static void Navigate(string Path) => Run(() => ((App)Application.Current).NavigationService.NavigateAsync(Path));

        /// <summary>
        /// Taps the button of the page shown whose text is Text, as the user does in the host.
        /// </summary>
        public static void Tap(string Text)
        {
            Match Button = Regex.Match(Shown, $@"\[(\d+)\] button: {Regex.Escape(Text)}\r?\n");
            Assert.True(Button.Success, $"no button {Text} in:\n{Shown}");
            Screen.Do("tap " + Button.Groups[1].Value);
        }

        /// <summary>
        /// Logs in from the login page and picks the company with the given code.
        /// </summary>
        public void Login(string User = "admin", string Password = "admin", string Company = "PRT")
        {
            Navigate("/nav/Login");
            var Login = ViewModel<ViewModels.LoginViewModel>();
            Run(() =>
            {
                SharedClass.Settings.LastUsed.User = User;
                Login.Password = Password;
                Login.LoginCommand.Execute();
            });
            var Companies = ViewModel<Dialogs.ViewModels.Companies>();
            Run(() =>
            {
                Companies.Selected = Companies.CompaniesList.Single(c => c.Code == Company);
                Companies.SelectCommand.Execute();
            });
        }
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
