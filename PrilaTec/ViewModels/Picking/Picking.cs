/*
 * Drives a picking screen with a list of products to pick, a summary tab of pickings and an import
 * flow. Items comes from the local picking store: Initialize loads it, and a forced refresh or an
 * import reloads it. ItemsSummary is rebuilt when tab 2 is selected, when the page reappears on
 * tab 2, or on a forced refresh while on tab 2. A barcode scan finds a product in Items or, if
 * allowed, in the remote product catalogue, then opens the quantities page for it. Importing sends
 * a picking to the API, rewrites the local store from the reply and refreshes both lists.
 */
using PrilaTec.Classes;
using PrilaTec.Classes.DAL;
using PrilaTec.Classes.Entities;
using Midavo.API.Fact.Client;
using Midavo.API.Fact.Client.Calls;
using Midavo.API.Fact.Client.Entities;
using Midavo.API.Fact.Client.Exceptions;
using Midavo.Extensions;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace PrilaTec.ViewModels.Picking
{
    /// <summary>
    /// Three flags keep actions from overlapping: CanNavigate (inherited), IsBusy and
    /// IsBusySummary.
    /// </summary>
    public class Picking : BaseViewModel
    {
        public DelegateCommand<object> DefineQuantitiesCommand { get; private set; }
        public DelegateCommand FinishCommand { get; private set; }
        public DelegateCommand<string> ReadBarCodeCommand { get; private set; }
        public DelegateCommand<object> TabChangedCommand { get; private set; }
        public DelegateCommand<PrilaTec.Classes.Entities.Picking> ImportPickingCommand { get; private set; }
        /// <summary>
        /// Null until the first RefreshItems finishes; ReadBarCode searches it and appends products
        /// found in the catalogue.
        /// </summary>
        private ObservableCollection<Picking2Pick> _Items;
        /// <summary>
        /// Either cleared in place or replaced by a new collection; see RefreshSummary.
        /// </summary>
        private ObservableCollection<PrilaTec.Classes.Entities.Picking> _ItemsSummary;
        private bool _IsBusySummary;

        public bool IsBusySummary { get => _IsBusySummary; set => SetProperty(ref _IsBusySummary, value); }
        public ObservableCollection<Picking2Pick> Items { get => _Items; set => SetProperty(ref _Items, value); }
        public ObservableCollection<PrilaTec.Classes.Entities.Picking> ItemsSummary { get => _ItemsSummary; set => SetProperty(ref _ItemsSummary, value); }
        /// <summary>
        /// Holds the last integer index from TabChangedCommand and starts at 0; only the value 2,
        /// the summary tab, changes refresh decisions.
        /// </summary>
        private int CurrentTab;
        protected IDialogService dialogService;

        public Picking(
            INavigationService navigationService,
                IDialogService dialogService
            ) : base(navigationService)
        {
            this.dialogService = dialogService;
            Title = "Artigos";
            // The three commands that observe CanNavigate are disabled while ReadBarCode runs; tab
            // changes and imports are not gated by it.
            this.DefineQuantitiesCommand = new DelegateCommand<object>(async (p) => await DefineQuantities(p)).ObservesCanExecute(() => CanNavigate);
            this.FinishCommand = new DelegateCommand(() => this.Finish()).ObservesCanExecute(() => CanNavigate);
            this.ReadBarCodeCommand = new DelegateCommand<string>(async (b) => await this.ReadBarCode(b)).ObservesCanExecute(() => CanNavigate);
            this.TabChangedCommand = new DelegateCommand<object>(async (b) => await this.TabChanged(b));
            this.ImportPickingCommand = new DelegateCommand<PrilaTec.Classes.Entities.Picking>(async (b) => await this.ImportPicking(b));
        }

        private async Task ImportPicking(PrilaTec.Classes.Entities.Picking Destination)
        {
            try
            {
                // A null result from the search dialog ends the import without any message.
                var loDialog = await SharedClass.ShowDialogAsync<Midavo.API.Fact.Client.Entities.ProductionPicking>(dialogService, "SearchPicking", null);
                if (loDialog != null)
                {
                    // Answering no here stops the whole import.
                    var lcConfirm = await Dialogs.ConfirmAsync("Deseja anular o picking selecionado?", "Importar", "Sim", "Não");
                    if (lcConfirm)
                    {
                        // This answer does not stop the import; it is reused below as CancelLine,
                        // so "Não" still imports but leaves the line in the production order.
                        lcConfirm = await Dialogs.ConfirmAsync("Deseja anular o artigo na ordem de fabrico " + loDialog.Document.Mask + "?", "Importar", "Sim", "Não");
                        using (var loProgress = this.Dialogs.Loading("A importar picking...", null, null, true))
                        {
                            loProgress.Show();
                            // Realizar a Importação
                            {
                                // Source is the picking chosen in the dialog and Destination the
                                // picking given to the command. The Disabled setting sets Disable,
                                // the All setting sets CreateForAllComponents, and any other
                                // setting leaves both false.
                                var lcResult = await SharedClass.APIService.ProductionPicking.Import(
                                    SharedClass.Session.Company.Code,
                                    new ProductionImport()
                                    {
                                        Device = SharedClass.DeviceID,
                                        Source = loDialog.Picking.ID,
                                        Destination = Destination.PickingID,
                                        CancelLine = lcConfirm,
                                        ComponentOutputDocument = new ComponentOutputDocument()
                                        {
                                            Disable = (SharedClass.Settings.Application.Picking.ComponentOutputDoc_Type == PrilaTec.Classes.Setting.ApplicationPicking.ComponentOutputDocEnum.Disabled),
                                            CreateForAllComponents = SharedClass.Settings.Application.Picking.ComponentOutputDoc_Type == PrilaTec.Classes.Setting.ApplicationPicking.ComponentOutputDocEnum.All,
                                            Serie = SharedClass.Settings.Application.Picking.ComponentOutputDoc_Serie,
                                            Subject = SharedClass.Settings.Application.Picking.ComponentOutputDoc_Subject
                                        }
                                    }
                                    );
                                //Resolver Resultados
                                if (lcResult.Status == StatusEnum.OK)
                                {
                                    // The title changes while the local store is rewritten, so the
                                    // user can tell the API step is done.
                                    loProgress.Title = "A gravar alterações localmente";
                                    //Recarregar os dados
                                    using (var dal = new PrilaTec.Classes.DAL.Picking())
                                    {
                                        // The local picking is reloaded from the header and
                                        // details in the API reply, and statuses are recomputed
                                        // before either list is read again. If a summary refresh
                                        // is already running, RefreshSummary returns at once and
                                        // the summary keeps that refresh's data.
                                        await dal.Reload(new PrilaTec.Classes.Entities.Picking(lcResult.Return),
                                            lcResult.Return.Details.Select(d => new PickingDetail(lcResult.Return, d)));
                                        await dal.RefreshPickingStatus();
                                        // Refrescar a pagina
                                        await RefreshItems();
                                        await RefreshSummary();
                                    }
                                }
                                else if (!lcResult.Errors?.Any(t => t.Type == ApiException.ErrorType.NotFound) ?? true)
                                {
                                    // A non-OK reply whose errors include NotFound throws nothing,
                                    // so the import ends silently. A non-OK reply with other
                                    // errors, or with none at all, throws with the first error's
                                    // message, which is null when there are none.
                                    throw new Exception(lcResult.Errors?.FirstOrDefault()?.Message);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception xerror)
            {
                // Every exception from the dialogs, the API call or the local reload ends up in
                // this single alert.
                await this.Dialogs.AlertAsync("Não foi possível recolher o picking\n\r»" + xerror.Message, "ERRO");
            }
        }

        /// <summary>
        /// Tratar de realizar processos de refresh dinamicamente a medida que escolhemos um tab diferente
        /// </summary>
        private async Task TabChanged(object t)
        {
            // Parameters that are not integers are ignored, and CurrentTab keeps its old value.
            if (t is int)
            {
                this.CurrentTab = (int)t;
                switch (this.CurrentTab)
                {
                    // Other tabs only record the index; the item list is not reloaded on a tab
                    // change.
                    case 2: await RefreshSummary(); break;
                }
            }
        }

        private async Task RefreshItems()
        {
            using (var loDAL = new PrilaTec.Classes.DAL.Picking())
            {
                // The whole collection is replaced. Products added by a scan are kept only if the
                // store returns them.
                var lcItems = await loDAL.GetToPickingProducts();
                this.Items = new ObservableCollection<Picking2Pick>(lcItems);
            }
        }

        private async Task RefreshSummary()
        {
            // Guards against overlapping refreshes when tab changes, OnAppearing and
            // ForceRefresh fire close together; a call made while one is running is dropped,
            // not queued, and leaves the running one's flag alone.
            if (this.IsBusySummary) { return; }
            try
            {
                // The flag is set inside the try, so the finally always clears it, even when the
                // store throws.
                this.IsBusySummary = true;
                List<PrilaTec.Classes.Entities.Picking> lcItensSummary;
                using (var loDAL = new PrilaTec.Classes.DAL.Picking())
                {
                    lcItensSummary = await loDAL.GetPickingWithDetails();
                }
                // An empty or null result leaves the bound collection cleared in place; otherwise
                // a new collection replaces it.
                this.ItemsSummary?.Clear();
                if (lcItensSummary != null && lcItensSummary.Any())
                {
                    this.ItemsSummary = new ObservableCollection<PrilaTec.Classes.Entities.Picking>(lcItensSummary);
                }
            }
            finally
            {
                this.IsBusySummary = false;
            }
        }

        private async Task ReadBarCode(string BarCode)
        {
            // CanNavigate stays false for the whole scan, including the dialogs and the navigation
            // to the quantities page.
            this.CanNavigate = false;
            if (!string.IsNullOrEmpty(BarCode))
            {
                // The match is an exact, case-sensitive string comparison and takes the first hit.
                // The result is null when Items has not been loaded.
                var Item = _Items?.Where(t => t.BarCode.Equals(BarCode)).FirstOrDefault();
                if (Item == null)
                {
                    // This setting decides between offering a catalogue lookup and only showing an
                    // alert.
                    if (SharedClass.Settings.Application.Picking.NonExistentProduct)
                    {
                        var lcConfirm = await Dialogs.ConfirmAsync("O código de barras " + BarCode + " não foi encontrado deseja adicionar a artigo a lista?", "Artigo não encontrado", "Adicionar", "Cancelar");
                        if (lcConfirm)
                        {
                            // Returns null after GetNewProduct has already shown its own error, so
                            // no second message is needed here.
                            Item = await GetNewProduct(BarCode);
                            if (Item != null)
                            {
                                // The item is added to Items (none when the first load failed), so a
                                // repeat scan of the same barcode finds it locally and does not query
                                // the catalogue again.
                                this.Items?.Add(Item);
                            }
                        }
                    }
                    else
                    {
                        await Dialogs.AlertAsync(
                            "Não foram encontradas linhas com o código de barras " + BarCode,
                            "Artigo não encontrado"
                        );
                    }
                }
                // Item is now either the existing line or the product just added; it stays null if
                // the user cancelled or the lookup failed.
                if (Item != null)
                {
                    await DefineQuantities(Item);
                }
            }
            this.CanNavigate = true;
        }

        /// <summary>
        /// Takes a Picking2Pick from the item list or a scan, or a PickingDetail from the summary.
        /// It sends the quantities page a Picking2Pick and, for a detail, the picking it belongs
        /// to.
        /// </summary>
        private async Task DefineQuantities(object Item)
        {
            // Repeated taps while a navigation is in progress are dropped. A scan reaches this
            // point with IsBusy already false, because GetNewProduct clears it in its finally.
            if (this.IsBusy) { return; }
            try
            {
                IsBusy = true;
                Guid? PickingID = null;
                // For a detail of product X in picking P, the page receives X's line from Items
                // with PickingID P. If X is not in Items, Item becomes null. A Picking2Pick is
                // passed unchanged with a null PickingID.
                if (Item is PickingDetail)
                {
                    var pickingItem = Item.As<PickingDetail>();
                    PickingID = pickingItem?.PickingID;

                    Item = Items.Where(b => b.Product.Equals(pickingItem?.Product ?? Guid.Empty)).FirstOrDefault();
                }

                NavigationParameters p = new NavigationParameters();
                p.Add("Item", Item);
                p.Add("PickingID", PickingID);
                // The quantities page reads the "Item" and "PickingID" keys.
                await NavigationService.NavigateAsync("Picking.Quantities", p);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task<Picking2Pick> GetNewProduct(string BarCode)
        {
            try
            {
                // IsBusy is held through the catalogue call, so DefineQuantities ignores taps
                // during the lookup.
                this.IsBusy = true;
                if (!string.IsNullOrEmpty(BarCode))
                {
                    using (var xloading = Dialogs.Loading("A adicionar artigo...", null, null, true))
                    {
                        var lcResult = await SharedClass.APIService.Products.Find(
                            SharedClass.Session.Company.Code,
                            new ProductFind()
                            {
                                BarCode = BarCode
                            }
                        );
                        if (lcResult.Status == StatusEnum.OK)
                        {
                            // A null or empty result is turned into an exception so that the catch
                            // shows it as an alert.
                            if (!(lcResult.Return?.Any() ?? false))
                            {
                                throw new Exception("Não foram encontrados artigos com o código de barras " + BarCode);
                            }
                            // When several products share the barcode, only the first one returned
                            // is used.
                            var Found = lcResult.Return.FirstOrDefault();
                            // RequestQtd 0 and IsNew true mark a product that no picking asked
                            // for.
                            return new Picking2Pick()
                            {
                                Product = new Guid(Found.ProductID),
                                Description = Found.Name,
                                Stock = (decimal)Found.Stock,
                                Location = Found.Location,
                                Code = Found.Code,
                                Warehouse = Found.Warehouse,
                                Size = Found.Size,
                                Color = Found.Color,
                                BarCode = Found.BarCode,
                                RequestQtd = 0,
                                IsNew = true
                            };
                        }
                        else
                        {
                            // A non-OK reply shows its first error message, through the catch
                            // below.
                            throw new Exception(lcResult.Errors?.FirstOrDefault()?.Message);
                        }
                    }
                }
            }
            catch (Exception xerror)
            {
                await this.Dialogs.AlertAsync(xerror.Message, "Erro ao adicionar artigo");
            }
            finally
            {
                this.IsBusy = false;
            }
            // Reached after any failure and for an empty barcode; the caller treats null as
            // nothing added.
            return null;
        }


        /// <summary>
        /// Runs fire-and-forget from FinishCommand; nothing awaits this navigation.
        /// </summary>
        private async void Finish()
        {
            await this.NavigationService.NavigateAsync("Picking.Finish");
        }

        /// <summary>
        /// Loads the item list once when the page is created. While it loads, IsBusy also blocks
        /// DefineQuantities, and a failure is shown as an alert.
        /// </summary>
        public async override void Initialize(INavigationParameters parameters)
        {
            try
            {
                this.IsBusy = true;
                await RefreshItems();
            }
            catch (Exception error)
            {
                await Dialogs.AlertAsync(error.Message, "Erro ao Carregar");
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        /// <summary>
        /// Only the summary is refreshed on reappearing; the item list is left as it was.
        /// </summary>
        public async override void OnAppearing()
        {

            // IMPORTANTE: Não utilizar BaseViewModel.OnAppearing que altera o texto da toolbalbar
            if (this.CurrentTab == 2)
            {
                await RefreshSummary();
            }
        }

        /// <summary>
        /// When ForceRefresh is absent, TryGetValue leaves it false and nothing happens. When it is
        /// true, only the list of the current tab is reloaded: the summary on tab 2, the items on
        /// any other tab.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // Na eventualidade de ter a necessidade de refresh
            parameters.TryGetValue("ForceRefresh", out bool ForceRefresh);
            if (ForceRefresh)
            {
                if (this.CurrentTab == 2)
                {
                    await this.RefreshSummary();
                }
                else
                {
                    await this.RefreshItems();
                }
            }
        }
    }
}
