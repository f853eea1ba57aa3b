/*
 * Sets up the Prism application: RegisterTypes maps each navigation name to a page and its view
 * model, and each dialog name to a dialog view and its view model. OnInitialized then loads the
 * XAML and opens the Startup page. Prism runs RegisterTypes before OnInitialized, so every name
 * used in navigation is already known by then.
 */
using Prism;
using Prism.DryIoc;
using Prism.Ioc;
using Acr.UserDialogs;
using PrilaTec.Classes;
using PrilaTec.Dialogs;
using Midavo.Extensions;
using Xamarin.Essentials;
using Midavo.API.Fact.Client.Calls;
using Midavo.API.Fact.Client.Entities;
using System.Security.Cryptography;
using Prism.Services.Dialogs;
using PrilaTec;
using Xamarin.Forms.Xaml;
using Prism.Services;
using PrilaTec.ViewModels;
using PrilaTec.Views;
using Xamarin.Forms;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace PrilaTec
{
    public partial class App : PrismApplication
    {
        /// <summary>
        /// This is async void, so the NavigateAsync it awaits returns no task to whoever calls
        /// OnInitialized.
        /// </summary>
        protected override async void OnInitialized()
        {
            InitializeComponent();

            // The leading slash makes this absolute navigation, which replaces the root page. The
            // "nav" segment wraps Startup in the NavigationPage registered below, so later pages
            // are pushed onto its stack.
            await NavigationService.NavigateAsync("/nav/Startup");
        }

        /// <summary>
        /// Pages and dialogs are registered under the names their callers navigate to; the view
        /// models have no ViewModel suffix in some folders, so each is paired explicitly.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // This entry has no view model. It only supplies the "nav" segment used in
            // OnInitialized.
            containerRegistry.RegisterForNavigation<NavigationPage>("nav");
            containerRegistry.RegisterForNavigation<Startup, StartupViewModel>("Startup");
            containerRegistry.RegisterForNavigation<Login, LoginViewModel>("Login");
            containerRegistry.RegisterForNavigation<MainPage, MainPageViewModel>("MainPage");
            containerRegistry.RegisterForNavigation<Views.Settings, SettingsViewModel>("Settings");
            // The Requests, MaterialRequest, Packing and Picking views share short names with
            // their view models, such as List, Main and Read. Both types are therefore written
            // with their namespaces.
            containerRegistry.RegisterForNavigation<Views.Requests.List, ViewModels.Requests.List>("Requests");
            containerRegistry.RegisterForNavigation<Views.MaterialRequest.Main, ViewModels.MaterialRequest.Main>("MaterialRequest");
            containerRegistry.RegisterForNavigation<Views.MaterialRequest.Quantity, ViewModels.MaterialRequest.Quantity>("MaterialRequest.Quantity");
            containerRegistry.RegisterForNavigation<Views.Packing.Read, ViewModels.Packing.Read>("Packing");
            containerRegistry.RegisterForNavigation<Views.Packing.Info, ViewModels.Packing.Info>("Packing.Info");
            containerRegistry.RegisterForNavigation<Views.Packing.InfoImg, ViewModels.Packing.InfoImg>("Packing.Info.Img");
            containerRegistry.RegisterForNavigation<Views.Picking.Load, ViewModels.Picking.Load>("Picking");
            containerRegistry.RegisterForNavigation<Views.Picking.Picking, ViewModels.Picking.Picking>("Picking.Picking");
            // This is the only view model taken from a ViewModels folder under Views rather than
            // from the top-level ViewModels namespace.
            containerRegistry.RegisterForNavigation<Views.Picking.PickingQuantities, Views.Picking.ViewModels.PickingQuantitiesViewModel>("Picking.Quantities");
            containerRegistry.RegisterForNavigation<Views.Picking.PickingQuantitiesAddParent, ViewModels.Picking.QuantitiesAddParent>("Picking.Quantities.AddParent");
            containerRegistry.RegisterForNavigation<Views.Picking.Substitutes, ViewModels.Picking.Substitutes>("Picking.Substitutes");
            containerRegistry.RegisterForNavigation<Views.Picking.History, ViewModels.Picking.History>("Picking.History");
            containerRegistry.RegisterForNavigation<Views.Picking.PickingFinish, ViewModels.Picking.Finish>("Picking.Finish");

            // These names must match the strings passed to ShowDialog or ShowDialogAsync. For
            // example, SharedClass.SelectCompany opens "Companies" and ReadBarCode opens
            // "BarCodeReader".
            containerRegistry.RegisterDialog<Companies, Dialogs.ViewModels.Companies>("Companies");
            containerRegistry.RegisterDialog<BarCodeReader, Dialogs.ViewModels.BarCodeReader>("BarCodeReader");
            containerRegistry.RegisterDialog<Warning, Dialogs.ViewModels.Warning>("Warning");
            containerRegistry.RegisterDialog<SearchSubjects, Dialogs.ViewModels.SearchSubjects>("SearchSubjects");
            containerRegistry.RegisterDialog<SearchSeries, Dialogs.ViewModels.SearchSeries>("SearchSeries");
            containerRegistry.RegisterDialog<RequestsAdd, Dialogs.ViewModels.RequestsAdd>("RequestsAdd");
            // This one is registered as a dialog, although its view and view model sit in the
            // Packing page folders.
            containerRegistry.RegisterDialog<Views.Packing.SyncResult, ViewModels.Packing.SyncResult>("Packing.SyncResult");
            containerRegistry.RegisterDialog<SearchPicking, Dialogs.ViewModels.SearchPicking>("SearchPicking");
            containerRegistry.RegisterDialog<SearchPickingLines, Dialogs.ViewModels.SearchPickingLines>("SearchPickingLines");
            containerRegistry.RegisterDialog<SearchProducts, Dialogs.ViewModels.SearchProducts>("SearchProducts");
        }
    }
}
