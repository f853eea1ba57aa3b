/*
 * Drives a page that lists material requests held in a local store. Users add requests by scanning
 * barcodes, open them to change the quantity, remove them, and send them all to the remote API.
 * Each command handler clears CanNavigate, which all four commands observe, and restores it in a
 * finally block, so one action runs at a time. A scanned product is looked up through
 * SharedClass.APIService, saved through the MaterialRequest DAL and only then added to Items. Sync
 * posts every listed row and marks the rows the API answered for as synced. It then rebuilds Items
 * from the store, the same reload OnAppearing runs.
 */
using Acr.UserDialogs;
using PrilaTec.Classes;
using PrilaTec.Classes.DAL;
using PrilaTec.Classes.Entities;
using Midavo.API.Fact.Client.Calls;
using Midavo.API.Fact.Client.Entities;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace PrilaTec.ViewModels.MaterialRequest
{
    public class Main : BaseViewModel
    {
        /// <summary>
        /// Backing field for Items; Sync reads it directly, which is the same collection the
        /// property returns.
        /// </summary>
        ObservableCollection<Classes.Entities.MaterialRequest> _Items;
        public ObservableCollection<Classes.Entities.MaterialRequest> Items
        {
            get { return _Items; }
            // SetProperty is used so the bound view is notified when RefreshData assigns a new
            // collection.
            set { SetProperty(ref _Items, value); }
        }
        public DelegateCommand<string> ReadBarCodeCommand { get; private set; }
        public DelegateCommand<Classes.Entities.MaterialRequest> EditItemCommand { get; private set; }
        public DelegateCommand<Classes.Entities.MaterialRequest> RemoveCommand { get; private set; }
        public DelegateCommand SyncCommand { get; private set; }

        public Main(INavigationService navigationService) : base(navigationService)
        {
            Title = "Levantamento";

            // ObservesCanExecute ties every command's enabled state to CanNavigate, so a command
            // is disabled while any handler holds the flag false.
            ReadBarCodeCommand = new DelegateCommand<string>(async (b) => await ReadBarCode(b)).ObservesCanExecute(() => CanNavigate);
            EditItemCommand = new DelegateCommand<Classes.Entities.MaterialRequest>(async (b) => await EditItem(b)).ObservesCanExecute(() => CanNavigate);
            RemoveCommand = new DelegateCommand<Classes.Entities.MaterialRequest>(async (b) => await Remove(b)).ObservesCanExecute(() => CanNavigate);
            SyncCommand = new DelegateCommand(async () => await Sync()).ObservesCanExecute(() => CanNavigate);
        }

        async Task EditItem(Classes.Entities.MaterialRequest Item)
        {
            try
            {
                CanNavigate = false;

                // The target page receives the row under the key "Item", so that page must read
                // the same key.
                var loParameters = new NavigationParameters
                {
                    { "Item", Item }
                };

                await NavigationService.NavigateAsync("MaterialRequest.Quantity", loParameters);
            }
            finally
            {
                CanNavigate = true;
            }
        }

        async Task Remove(Classes.Entities.MaterialRequest Item)
        {
            try
            {
                CanNavigate = false;

                // The store row is deleted before the list entry, so if the DAL call throws, the
                // item stays visible in the list.
                var confirm = await this.Dialogs.ConfirmAsync("Deseja remover o artigo " + Item.ProductDescription + "?", null, "Sim", "Não");

                if (confirm)
                {
                    using (var loDAL = new Classes.DAL.MaterialRequest())
                    {
                        await loDAL.Remove(Item.InternalID);
                    }

                    Items.Remove(Item);
                }
            }
            finally
            {
                CanNavigate = true;
            }
        }

        async Task ReadBarCode(string BarCode)
        {
            try
            {
                IsBusy = true;
                CanNavigate = false;

                // A null or empty barcode does nothing; the finally block still resets IsBusy and
                // CanNavigate.
                if (!string.IsNullOrEmpty(BarCode))
                {
                    using (var loLoading = this.Dialogs.Loading("A verificar código de barras...", null, null, true))
                    {
                        // Matching uses exact, case-sensitive string equality, and only the first
                        // matching row is taken, so if two rows share a barcode only the first is
                        // incremented.
                        PrilaTec.Classes.Entities.MaterialRequest loRow = Items.Where(b => b.ProductBarCode.Equals(BarCode)).FirstOrDefault();

                        if (loRow != null)
                        {
                            // Declining leaves the row and the store unchanged.
                            var confirm = await this.Dialogs.ConfirmAsync("O artigo " + loRow.ProductDescription + " já existe na lista! Deseja incrementar a quantidade?", "", "Sim", "Não");

                            if (confirm)
                            {
                                // The extra unit is saved, so the list reloaded from the
                                // database keeps it.
                                loRow.Quantity += 1M;

                                using (var loDAL = new Classes.DAL.MaterialRequest())
                                {
                                    await loDAL.Save(loRow);
                                }
                            }
                        }
                        else
                        {
                            // A barcode not already in the list is looked up in the session
                            // company, and the first product returned is used.
                            var loResult = await SharedClass.APIService.Products.Find(SharedClass.Session.Company.Code, new Midavo.API.Fact.Client.Calls.ProductFind
                            {
                                BarCode = BarCode
                            });

                            if (loResult.Status == Midavo.API.Fact.Client.StatusEnum.OK)
                            {
                                Product loProduct = loResult.Return?.FirstOrDefault();
                                Product lo_ProductRelated = null;

                                // When the product names a related product through
                                // MaterialRequestProductID, a second lookup by that ID is made,
                                // and its result becomes the second constructor argument of the
                                // new row.
                                if (loProduct?.MaterialRequestProductID != null)
                                {
                                    loLoading.Title = "A verificar artigo relacionado";

                                    var loResult_ProductRelated = await SharedClass.APIService.Products.Find(SharedClass.Session.Company.Code, new ProductFind
                                    {
                                        ID = loProduct.MaterialRequestProductID.Value
                                    });

                                    if (loResult_ProductRelated.Status == Midavo.API.Fact.Client.StatusEnum.OK)
                                    {
                                        lo_ProductRelated = loResult_ProductRelated.Return?.FirstOrDefault();

                                        if (lo_ProductRelated == null)
                                        {
                                            // Exceptions thrown here reach the catch below and are
                                            // shown as an alert, and no row is saved or added.
                                            throw new Exception($"Não foi possivel encontrar o artigo de entrada com o ID {loProduct?.MaterialRequestProductID}");
                                        }
                                    }
                                    else
                                    {
                                        throw new Exception(loResult_ProductRelated?.Errors?.FirstOrDefault()?.Message);
                                    }
                                }

                                loRow = new Classes.Entities.MaterialRequest(loProduct, lo_ProductRelated);

                                using (var loDAL = new Classes.DAL.MaterialRequest())
                                {
                                    // Saving happens before Add, so a failed save leaves the list
                                    // as it was.
                                    await loDAL.Save(loRow);
                                }

                                Items.Add(loRow);

                                loProduct = null;
                            }
                            else
                            {
                                throw new Exception(loResult?.Errors?.FirstOrDefault()?.Message);
                            }

                            loRow = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure in the scan path, whether from the API status, a missing related
                // product or the DAL, ends here as a message, and the loading dialog has already
                // been disposed.
                await this.Dialogs.AlertAsync(ex.Message);
            }
            finally
            {
                IsBusy = false;
                CanNavigate = true;
            }
        }

        /// <summary>
        /// Like ReadBarCode, Sync clears CanNavigate and sets IsBusy, so no scan or removal changes
        /// the list while the request is in flight.
        /// </summary>
        async Task Sync()
        {
            try
            {
                IsBusy = true;
                CanNavigate = false;

                bool confirm = await this.Dialogs.ConfirmAsync("Deseja sincronizar os dados?", null, "Sim", "Não");

                if (confirm)
                {
                    using (var loLoading = this.Dialogs.Loading("A enviar levantamentos de material", null, null, true))
                    using (var loDAL = new Classes.DAL.MaterialRequest())
                    {
                        // If the list is null or empty, nothing is sent, the loading dialog closes
                        // and no message is shown.
                        ObservableCollection<Classes.Entities.MaterialRequest> loItems = this._Items;

                        if (loItems?.Any() == true)
                        {
                            // Each listed row becomes one API entity, and OriginID carries the
                            // row's InternalID so response rows can be matched back. For example,
                            // rows with InternalIDs 1, 2 and 3 produce three entries with OriginID
                            // 1, 2 and 3, all sharing the same series and subject settings.
                            List<Midavo.API.Fact.Client.Entities.MaterialRequest> loToSend = loItems.Select(b => new Midavo.API.Fact.Client.Entities.MaterialRequest
                            {
                                Terminal = SharedClass.DeviceID,
                                OriginID = b.InternalID,
                                OutputProduct = b.ProductID,
                                OutputQuantity = b.Quantity,
                                EntryProduct = b.EntryProductID,
                                EntryQuantity = b.QuantityEntryTotal,
                                GenerateSettings = new Midavo.API.Fact.Client.Entities.MaterialRequest.Settings
                                {
                                    EntrySerie = SharedClass.Settings.Application.MaterialRequest.SerieEntry,
                                    EntrySubject = SharedClass.Settings.Application.MaterialRequest.SubjectEntry,
                                    OutputSerie = SharedClass.Settings.Application.MaterialRequest.SerieOutput,
                                    OutputSubject = SharedClass.Settings.Application.MaterialRequest.SubjectOutput
                                }
                            }).ToList();

                            // The whole list goes in one call, so a non-OK status leaves every row
                            // unmarked.
                            var loResult = await SharedClass.APIService.ProductionMaterialRequest.Create(SharedClass.Session.Company.Code, loToSend);

                            if (loResult.Status == Midavo.API.Fact.Client.StatusEnum.OK)
                            {
                                loLoading.Title = "A gravar levantamentos";

                                foreach (var Row in loItems)
                                {
                                    // A row whose InternalID has no matching OriginID in the
                                    // response is neither marked nor saved. For example, if the
                                    // response holds OriginIDs 1 and 3, row 2 keeps its unsynced
                                    // state.
                                    var lo_Row = loResult.Return.Where(t => t.OriginID.Equals(Row.InternalID))?.FirstOrDefault();

                                    if (lo_Row != null)
                                    {
                                        Row.Sync = true;
                                        Row.SyncOn = DateTime.Now;
                                        Row.EntryDocumentLine = lo_Row.EntryDocumentLine;
                                        // A missing output document line is stored as Guid.Empty,
                                        // while the entry document line is copied as returned.
                                        Row.OutputDocumentLine = lo_Row.OutputDocumentLine ?? Guid.Empty;

                                        await loDAL.Save(Row);
                                    }
                                }

                                // Reloading replaces Items with what the store now holds, so the
                                // view shows the saved sync state.
                                await this.RefreshData();
                            }
                            else
                            {
                                throw new Exception(loResult?.Errors?.FirstOrDefault()?.Message);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                await this.Dialogs.AlertAsync(ex.Message);
            }
            finally
            {
                IsBusy = false;
                CanNavigate = true;
            }
        }

        /// <summary>
        /// Loads every row the DAL returns and assigns a new collection instead of editing the
        /// current one. Any reference to the old collection, such as the one Sync iterated, no
        /// longer reflects the view.
        /// </summary>
        private async Task RefreshData()
        {
            using (var loDAL = new Classes.DAL.MaterialRequest())
            {
                List<Classes.Entities.MaterialRequest> loData = await loDAL.GetData();

                Items = new ObservableCollection<Classes.Entities.MaterialRequest>(loData);
            }
        }

        /// <summary>
        /// Runs every time the page appears, including on return from the quantity page, so the
        /// list is rebuilt from the store each time.
        /// </summary>
        public override async void OnAppearing()
        {
            base.OnAppearing();

            await this.RefreshData();
        }
    }
}
