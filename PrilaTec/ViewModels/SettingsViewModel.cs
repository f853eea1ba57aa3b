/*
 * Settings page view model. Its commands open the shared series and subject search dialogs and
 * write the chosen code into the application settings. A dialog closed without a choice leaves the
 * stored value unchanged. Each time the page is shown, it measures the photo storage and checks
 * the API connection, and it also offers a database backup, a confirmed wipe of local data and the
 * system app settings.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Midavo.API.Fact.Client.Calls;
using Midavo.API.Fact.Client.Entities;
using PrilaTec.Classes;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using Xamarin.Essentials;

namespace PrilaTec.ViewModels
{
    /// <summary>
    /// Settings page: checks the connection to the API and picks the series and subjects that the
    /// documents are created with; the values themselves are bound straight to SharedClass.Settings.
    /// </summary>
    public class SettingsViewModel : BaseViewModel
    {
        /// <summary>
        /// Passed to the shared SharedClass search helpers, which show the series and subject
        /// dialogs.
        /// </summary>
        protected IDialogService _dialogService { get; private set; }

        /// <summary>
        /// The same instance lives for the whole life of the view model; CheckConnection only
        /// changes its properties.
        /// </summary>
        public APIStatus APIStatus { get; } = new APIStatus();

        string _AppSpaceUsed;
        /// <summary>
        /// A display string such as "5.00 MB", filled in by OnNavigatedTo.
        /// </summary>
        public string AppSpaceUsed
        {
            get => _AppSpaceUsed;
            set => SetProperty(ref _AppSpaceUsed, value);
        }

        public DelegateCommand CheckConnectionCommand { get; private set; }
        public DelegateCommand SearchComponentOutputDoc_SujCommand { get; private set; }
        public DelegateCommand SearchComponentOutputDoc_SeriesCommand { get; private set; }
        public DelegateCommand SearchPackingDoc_SeriesCommand { get; private set; }
        public DelegateCommand<string> MaterialRequest_SeriesCommand { get; private set; }
        public DelegateCommand<string> MaterialRequest_SujCommand { get; private set; }
        public DelegateCommand DatabaseBackupCommand { get; private set; }
        public DelegateCommand ClearDatabaseCommand { get; private set; }
        public DelegateCommand OpenAppSettingsCommand { get; private set; }

        public SettingsViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService)
        {
            Title = "Definições";

            _dialogService = dialogService;

            // These settings objects are captured once here, so the lambdas below write to the
            // instances that exist at construction time.
            var Picking = SharedClass.Settings.Application.Picking;
            var MaterialRequest = SharedClass.Settings.Application.MaterialRequest;

            CheckConnectionCommand = new DelegateCommand(async () => await CheckConnection());

            // A null search result falls through the ?? to the current value, so cancelling the
            // dialog never clears the setting. ObservesCanExecute re-evaluates whether the command
            // is enabled whenever CanNavigate changes.
            SearchComponentOutputDoc_SujCommand = new DelegateCommand(async () => Picking.ComponentOutputDoc_Subject = await SearchSubject() ?? Picking.ComponentOutputDoc_Subject)
                .ObservesCanExecute(() => CanNavigate);
            SearchComponentOutputDoc_SeriesCommand = new DelegateCommand(async () => Picking.ComponentOutputDoc_Serie = await SearchSerie(Document.DocumentTypeEnum.OutputInternalDocument) ?? Picking.ComponentOutputDoc_Serie)
                .ObservesCanExecute(() => CanNavigate);
            // Unlike the captured objects above, this command reads Packing through
            // SharedClass.Settings on every run.
            SearchPackingDoc_SeriesCommand = new DelegateCommand(async () => SharedClass.Settings.Application.Packing.Serie = await SearchSerie(Document.DocumentTypeEnum.ManufacturingDocument) ?? SharedClass.Settings.Application.Packing.Serie)
                .ObservesCanExecute(() => CanNavigate);

            // "Output" picks the output document, "Entry" the entry document.
            MaterialRequest_SeriesCommand = new DelegateCommand<string>(async (Kind) =>
            {
                // Any parameter other than exactly "Output", null included, selects the
                // entry-document series.
                if (Kind == "Output")
                    MaterialRequest.SerieOutput = await SearchSerie(Document.DocumentTypeEnum.OutputInternalDocument) ?? MaterialRequest.SerieOutput;
                else
                    MaterialRequest.SerieEntry = await SearchSerie(Document.DocumentTypeEnum.EntryInternalDocument) ?? MaterialRequest.SerieEntry;
            }).ObservesCanExecute(() => CanNavigate);
            MaterialRequest_SujCommand = new DelegateCommand<string>(async (Kind) =>
            {
                // This uses the same Output-or-entry rule as the series command, but for subjects.
                if (Kind == "Output")
                    MaterialRequest.SubjectOutput = await SearchSubject() ?? MaterialRequest.SubjectOutput;
                else
                    MaterialRequest.SubjectEntry = await SearchSubject() ?? MaterialRequest.SubjectEntry;
            }).ObservesCanExecute(() => CanNavigate);

            DatabaseBackupCommand = new DelegateCommand(async () =>
            {
                // Database.Instance is awaited first to obtain the database, and then the backup
                // itself is awaited; the alert shows the full path of the backup file.
                FileInfo loFile = await (await Database.Instance).Backup();
                await Dialogs.AlertAsync(loFile.FullName, "Backup");
            });
            ClearDatabaseCommand = new DelegateCommand(async () =>
            {
                // Local data is cleared only when the user confirms with "Sim".
                if (await Dialogs.ConfirmAsync("Todos os dados locais serão removidos. Continuar?", "Remover", "Sim", "Não"))
                    await (await Database.Instance).ClearBD();
            });
            OpenAppSettingsCommand = new DelegateCommand(() => AppInfo.ShowSettingsUI());
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // Sums the sizes of all files in the photo directory and its subfolders, and counts a
            // missing directory as zero.
            DirectoryInfo loPhotos = new DirectoryInfo(SharedClass.Settings.Application.Direcotries.Photos);
            long Size = loPhotos.Exists ? loPhotos.EnumerateFiles("*", SearchOption.AllDirectories).Sum(f => f.Length) : 0;
            // The size is converted to MB in decimal: for example, 5,242,880 bytes / 1024 / 1024
            // gives "5.00 MB".
            AppSpaceUsed = $"{Size / 1024m / 1024m:n2} MB";

            // The connection is checked again on every visit, not only when the page is first
            // created.
            await CheckConnection();
        }

        /// <summary>
        /// Asks the API for its version and shows the state of the connection.
        /// </summary>
        async Task CheckConnection()
        {
            // IsChecking is raised before the await so the page can show progress while the API is
            // queried.
            APIStatus.IsChecking = true;
            APIStatus.Status = "A verificar...";

            var Result = await SharedClass.APIService.IsConnected();

            APIStatus.Connected = Result.Return;
            APIStatus.Version = Result.Return ? SharedClass.APIService.Version.ToString() : "Desconhecida";
            // On failure, the status shows the first error message, or "Sem ligação" when the
            // result carries no errors.
            APIStatus.Status = Result.Return ? "Ligado" : Result.Errors.FirstOrDefault()?.Message ?? "Sem ligação";
            APIStatus.StatusColor = Result.Return ? "#28a745" : "#dc3545";
            APIStatus.IsChecking = false;
        }

        /// <summary>
        /// The code of the chosen series, or null when the search was closed without one.
        /// </summary>
        async Task<string> SearchSerie(Document.DocumentTypeEnum Type)
        {
            // The ?. turns a dialog closed without a choice into null, which the callers' ?? uses
            // to keep the old value.
            return (await SharedClass.SearchSeries(_dialogService, Type))?.Serie;
        }

        async Task<string> SearchSubject()
        {
            // Starts the subject search from a new default SubjectFind and returns only the chosen
            // subject's code.
            return (await SharedClass.SearchSubjects(_dialogService, new SubjectFind()))?.Code;
        }
    }
}
