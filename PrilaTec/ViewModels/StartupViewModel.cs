/*
 * Runs the start-up sequence and reports its progress, then opens the login page. OnAppearing runs
 * three steps in order: it creates the device ID, clears the cache and upgrades the database. Each
 * step passes through SetAction, which advances the progress fields before running it. APIStatus
 * is a separate bindable holder for connection state with displayable defaults.
 */
using System;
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
using Xamarin.Essentials;

namespace PrilaTec.ViewModels
{
    /// <summary>
    /// Every setter goes through SetProperty, so bound views update only on real changes.
    /// </summary>
    public class APIStatus : BindableBase
    {
        string _Status = "Desconhecido";
        public string Status
        {
            get { return _Status; }
            set { SetProperty(ref _Status, value); }
        }
        /// <summary>
        /// The colour is kept as a hex string so it can be bound directly.
        /// </summary>
        string _StatusColor = "#429ef5";
        public string StatusColor
        {
            get { return _StatusColor; }
            set { SetProperty(ref _StatusColor, value); }
        }
        string _Version = "Desconhecida";
        public string Version
        {
            get { return _Version; }
            set { SetProperty(ref _Version, value); }
        }
        bool _Connected = false;
        public bool Connected
        {
            get { return _Connected; }
            set { SetProperty(ref _Connected, value); }
        }
        bool _IsChecking;
        public bool IsChecking
        {
            get { return _IsChecking; }
            set { SetProperty(ref _IsChecking, value); }
        }
        bool _IsLogged;
        public bool IsLogged
        {
            get { return _IsLogged; }
            set { SetProperty(ref _IsLogged, value); }
        }
    }

    public class StartupViewModel : BaseViewModel
    {

        #region Properties

        string _CurrentAction = "A iniciar...";
        public string CurrentAction
        {
            get => _CurrentAction;
            set => SetProperty(ref _CurrentAction, value);
        }

        decimal _Percent;
        public decimal Percent
        {
            get => _Percent;
            set { SetProperty(ref _Percent, value); }
        }
        #endregion


        public StartupViewModel(INavigationService navigationService)
            : base(navigationService)
        {

        }

        /// <summary>
        /// TotalActions must equal the number of SetAction calls in OnAppearing for the progress
        /// bar to reach the right proportions.
        /// </summary>
        private int TotalActions;
        private int ActionIndex;

        public async override void OnAppearing()
        {
            // Percent is kept on a 0 to 1 scale: it starts at 0 here and is set to 1 once all the
            // steps have run.
            IsBusy = true;

            CurrentAction = "A Iniciar...";
            Percent = 0;



            TotalActions = 3;


            await SetAction("A gerar informação do terminal...", async () =>
            {
                await SharedClass.SetDeviceID();
            });

            await SetAction("A limpar cache...", async () =>
            {
                await Task.Run(() =>
                {

                    try
                    {
                        // A recursive Delete removes the folder itself, so it is recreated. Any
                        // failure is swallowed so that start-up continues. The work runs on
                        // Task.Run to keep file I/O off the UI thread.
                        System.IO.Directory.Delete(FileSystem.CacheDirectory, true);
                        System.IO.Directory.CreateDirectory(FileSystem.CacheDirectory);
                    }
                    catch
                    { }
                });
            });



            await SetAction("A verificar de base de dados...", async () =>
            {
                // Database.Instance is itself awaited to obtain the database before the upgrade is
                // awaited.
                await (await Database.Instance).UpgradeDatabase();
            });

            CurrentAction = "A finalizar...";
            Percent = 1;

            IsBusy = false;


            // An absolute path resets the navigation stack, so the start-up page cannot be
            // returned to.
            await NavigationService.NavigateAsync("/nav/Login");
        }

        async Task SetAction(string ActionDescription, Func<Task> action)
        {
            // The index is advanced before the step runs, so progress reflects the step that is
            // starting rather than the one that has finished.
            ActionIndex++;
            // The extension's value is divided by 100 to put it on the same 0 to 1 scale as the
            // values set in OnAppearing.
            Percent = (decimal)TotalActions.Percent(ActionIndex) / 100;

            CurrentAction = ActionDescription;

            await action();
        }
    }
}
