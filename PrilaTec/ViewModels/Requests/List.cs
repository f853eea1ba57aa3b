/*
 * Drives a two-tab requests screen. Tab 1 shows finished requests and every other tab index shows
 * pending ones, each loaded through RefreshData for the session's company, the user's login and
 * the ProcessedFrom date. OnAppearing, tab changes and the date-refresh command all funnel into
 * RefreshData. Scanning a barcode looks the product up and opens the "RequestsAdd" dialog, and
 * removal deletes a pending request through the API. IsBusy is the shared guard, so a refresh is
 * skipped while another refresh or a barcode lookup is still running.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Midavo.API.Fact.Client.Calls;
using Midavo.API.Fact.Client.Entities;
using PrilaTec.Classes;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using Xamarin.Essentials;

namespace PrilaTec.ViewModels.Requests
{
    public class List : BaseViewModel
    {
        #region Local Variable Decalarations

        // All the items retrieved from the API call
        private ObservableCollection<ProductsRequests> _ItemsPending;
        /// <summary>
        /// Finished-tab rows, replaced by a new collection on every successful finished refresh.
        /// </summary>
        private ObservableCollection<ProductsRequests> _ItemsFinished;
        private DateTime _ProcessedFrom;
        /// <summary>
        /// Date used by the last reload from RefreshFinishedCommand. It starts at the default
        /// DateTime, which never equals the initial ProcessedFrom, so the first run proceeds.
        /// </summary>
        private DateTime _LastProcessedFrom;
        /// <summary>
        /// Per-tab status text for the view. It is empty after a successful load and holds the
        /// error text after a failed one.
        /// </summary>
        private string _PendingReq_Status;
        private string _FinishedReq_Status;

        /// <summary>
        /// Stays -1 until the first TabChanged call. Only the value 1 means the finished tab.
        /// </summary>
        private int CurrentTab = -1;

        private readonly IDialogService _dialogService;

        #endregion Local Variable Decalarations

        #region Property Decalarations

        public DelegateCommand<object> TabChangedCommand { get; private set; }
        public DelegateCommand RefreshFinishedCommand { get; private set; }
        public DelegateCommand<string> ReadBarCodeCommand { get; private set; }
        public DelegateCommand<ProductsRequests> RemoveRequestCommand { get; private set; }

        public string PendingReq_Status
        {
            get => _PendingReq_Status;
            set => SetProperty(ref _PendingReq_Status, value);
        }
        public string FinishedReq_Status
        {
            get => _FinishedReq_Status;
            set => SetProperty(ref _FinishedReq_Status, value);
        }
        // Items form a collection to display in control
        public ObservableCollection<ProductsRequests> ItemsPending
        {
            get => _ItemsPending;
            set => SetProperty(ref _ItemsPending, value);
        }
        public ObservableCollection<ProductsRequests> ItemsFinished
        {
            get => _ItemsFinished;
            set => SetProperty(ref _ItemsFinished, value);
        }
        /// <summary>
        /// Data a partir da qual as requisições foram processadas
        /// </summary>
        public DateTime ProcessedFrom
        {
            get => _ProcessedFrom;
            set => SetProperty(ref _ProcessedFrom, value);
        }

        #endregion Property Decalarations        
        

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="navigationService">Navigation Service Instance</param>
        /// <param name="dialogService">Dialog Service Instance</param>
        public List(INavigationService navigationService, IDialogService dialogService) : base(navigationService)
        {
            // Defaults to midnight seven days back, e.g. on the 10th it is the 3rd at 00:00.
            // Setting the backing field skips the change notification during construction.
            _ProcessedFrom = DateTime.Now.Date.AddDays(-7);

            Title = "Requisições";
            _dialogService = dialogService;
            
            TabChangedCommand = new DelegateCommand<object>(async (args) => await TabChanged(args));
            RefreshFinishedCommand = new DelegateCommand(async () =>
            {
                // Running the command again with an unchanged date does nothing.
                if (_LastProcessedFrom.Equals(_ProcessedFrom))
                    return;

                _LastProcessedFrom = _ProcessedFrom;

                // The new date is recorded even when the finished tab is hidden, and RefreshData
                // reads ProcessedFrom the next time tab 1 is selected.
                if (CurrentTab == 1)
                    await RefreshData(true);
            });

            ReadBarCodeCommand = new DelegateCommand<string>(async (args) => await ReadBarCode(args));
            RemoveRequestCommand = new DelegateCommand<ProductsRequests>(async (args) => await RemoveRequest(args));
        }

        private async Task RemoveRequest(ProductsRequests Request)
        {
            try
            {
                if (Request == null) return;

                bool confirm = await Dialogs.ConfirmAsync($"Deseja remover a requisição do artigo:\n\r   » {Request.ProductDescription}", null, "Remover", "Cancelar");

                if (!confirm)
                    return;

                using (var load = Dialogs.Loading("A gravar requisição"))
                {
                    // The call succeeds only when the status is Ok and Return is true. Any other
                    // outcome becomes an exception below, shown by the catch under the title "Não
                    // foi possível remover".
                    var result = await SharedClass.APIService.ProductsRequests.Remove(SharedClass.Session.Company.Code, Request.ID);

                    if (result.Status == Midavo.API.Fact.Client.StatusEnum.Ok && result.Return)
                    {
                        // Only the local list is updated, so no refetch is needed after a
                        // confirmed removal.
                        ItemsPending.Remove(Request);
                    }
                    else
                        throw new Exception(result?.Errors.FirstOrDefault().Message);

                }
            }
            catch (Exception ex)
            { await Dialogs.AlertAsync(ex.Message, "Não foi possível remover"); }
        }

        private async Task ReadBarCode(string BarCode)
        {
            try
            {
                // IsBusy stays true through the lookup and the dialog. Any RefreshData started
                // meanwhile returns immediately.
                IsBusy = true;

                // A null or empty barcode only toggles IsBusy.
                if (!string.IsNullOrEmpty(BarCode))
                {
                    using (var load = Dialogs.Loading("A verificar código de barras..."))
                    {
                        var result = await SharedClass.APIService.Products.Find(SharedClass.Session.Company.Code, 
                                                                                new ProductFind()
                                                                                {
                                                                                    BarCode = BarCode
                                                                                });

                        if (result.Status == Midavo.API.Fact.Client.StatusEnum.Ok)
                        {
                            // Takes the first matching product, or the default value when the list
                            // is empty, and passes it to the dialog unchanged.
                            var product = result.Return.FirstOrDefault();

                            // The loading indicator is hidden before the dialog opens, while the
                            // using block is still alive.
                            load.Hide();

                            // The dialog's bool result is ignored, and neither list is reloaded
                            // here.
                            await SharedClass.ShowDialogAsync<bool>(_dialogService, "RequestsAdd", new DialogParameters() { { "Product", product } });
                        }
                        else
                            throw new Exception(result?.Errors?.FirstOrDefault()?.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                await Dialogs.AlertAsync(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task TabChanged(object Tab)
        {
            // Arguments that are not an int are ignored, and CurrentTab is left unchanged.
            if (Tab is int tab)
            {
                CurrentTab = tab;

                if (CurrentTab == 1)
                {//vai atualizar o finalizado
                    await RefreshData(true);
                }
                else
                {//vai atualizar o pendente
                    await RefreshData(false);
                }
            }
        }

        private async Task RefreshData(bool Finished)
        {
            try
            {
                // While busy, the call returns before clearing anything, so the lists keep their
                // current contents.
                if (IsBusy)
                    return;

                IsBusy = true;

                // Both lists are cleared before fetching, so the tab not being loaded stays empty
                // until it is selected again. The null checks cover collections that have not been
                // loaded yet.
                this.ItemsFinished?.Clear();
                this.ItemsPending?.Clear();

                // The same call serves both tabs: Finished picks the set, and ProcessedFrom is
                // sent either way.
                var result = await SharedClass.APIService.ProductsRequests.Get(SharedClass.Session.Company.Code,
                                                                                           SharedClass.Session.User.Login,
                                                                                           Finished,
                                                                                           ProcessedFrom);
                if (result.Status == Midavo.API.Fact.Client.StatusEnum.Ok)
                {
                    if (Finished)
                    {
                        // Assigning null first raises a separate change notification before the
                        // new collection is bound.
                        ItemsFinished = null;
                        ItemsFinished = new ObservableCollection<ProductsRequests>(result.Return.AsEnumerable());
                        FinishedReq_Status = "";
                    }
                    else
                    {
                        ItemsPending = null;
                        ItemsPending = new ObservableCollection<ProductsRequests>(result.Return.AsEnumerable());
                        PendingReq_Status = "";
                    }
                }
                else
                {
                    // Only the first error is used. With no error object, the generic message
                    // stays.
                    var err = result?.Errors?.FirstOrDefault();

                    string errorMessage = "Não foi possivel recolher os dados";

                    if (err != null)
                    {
                        // Validation errors leave the status blank, while other error types show
                        // the API's message.
                        if (err.Type == Midavo.API.Fact.Client.Exceptions.ApiException.ErrorType.ValidationException)
                            errorMessage = "";
                        else
                            errorMessage = err.Message;
                    }

                    // The message goes only to the tab that was requested, and the other tab's
                    // status is cleared.
                    FinishedReq_Status = Finished ? errorMessage : "";
                    PendingReq_Status = !Finished ? errorMessage : "";
                }
            }
            finally
            {
                // There is no catch, so an exception from Get reaches the caller after IsBusy is
                // reset.
                IsBusy = false;
            }
        }

        #region Events Methods

        /// <summary>
        /// Método executado sempre que a página/VM aparece
        /// </summary>
        public override async void OnAppearing()
        {
            // Every appearance sets CurrentTab to 0 and reloads pending requests, whatever tab was
            // shown before.
            await TabChanged(0);
        }

        #endregion Events Methods
    }
}
