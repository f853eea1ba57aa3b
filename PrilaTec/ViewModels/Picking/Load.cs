/*
 * Loads picking records for this screen and keeps them in the Data list. A barcode, typed or
 * chosen from a search dialog, is sent to the production picking API. The returned records and
 * their details are saved through the local Picking DAL and merged into Data. LoadingItens holds
 * one temporary status entry per barcode while its request runs. On appearing, Data is rebuilt
 * from the local store, and removing a record clears its server session before deleting it
 * locally. All four commands use CanNavigate as their enable condition.
 */
using Midavo.API.Fact.Client;
using Midavo.Extensions;
using PrilaTec.Classes;
using PrilaTec.Classes.DAL;
using PrilaTec.Classes.Entities;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using API_Picking = Midavo.API.Fact.Client.Entities.ProductionPicking;
using Entity_Picking = PrilaTec.Classes.Entities.Picking;

namespace PrilaTec.ViewModels.Picking
{
    public class Load : BaseViewModel
    {
        protected IDialogService dialogService;
        public DelegateCommand StartPickingCommand { get; private set; }
        public ObservableCollection<LoadItemStatus> LoadingItens { get; private set; } = new ObservableCollection<LoadItemStatus>();
        public DelegateCommand<string> ReadBarCodeCommand { get; private set; }
        public DelegateCommand<Entity_Picking> RemoveItemCommand { get; private set; }
        public DelegateCommand SearchPickingCommand { get; private set; }
        public ObservableCollection<Entity_Picking> Data { get; private set; } = new ObservableCollection<Entity_Picking>();

        public Load(INavigationService navigationService, IDialogService dialogService) : base(navigationService)
        {
            // Busy from construction onward; OnAppearing clears it in its finally block.
            this.IsBusy = true;

            this.dialogService = dialogService;

            this.StartPickingCommand = new DelegateCommand(() =>
            {
                StartPicking();
            }).ObservesCanExecute(() => this.CanNavigate);

            this.ReadBarCodeCommand = new DelegateCommand<string>(async (string p) =>
            {
                await this.ReadBarCode(p);
            }).ObservesCanExecute(() => this.CanNavigate);

            this.RemoveItemCommand = new DelegateCommand<Entity_Picking>(async (Entity_Picking i) =>
            {
                await this.RemoveItem(i);
            }).ObservesCanExecute(() => this.CanNavigate);

            this.SearchPickingCommand = new DelegateCommand(async () =>
            {
                await this.SearchPicking();
            }).ObservesCanExecute(() => this.CanNavigate);
        }

        private async Task SearchPicking()
        {
            // The dialog returns the barcodes to read, or null if nothing was chosen.
            List<string> lists = await SharedClass.ShowDialogAsync<List<string>>(this.dialogService, "SearchPickingLines", null);
            if (lists != null && lists.Any())
            {
                // ForEach does not await the async lambdas, so a read starts for every code
                // without waiting for the previous one, and SearchPicking returns before they
                // finish. Each read adds its LoadingItens entry before its first await, so a code
                // listed twice is only fetched once.
                lists.ForEach(async ls =>
                {
                    await this.ReadBarCode(ls);
                });
            }
        }

        private async Task RemoveItem(Entity_Picking Row)
        {
            try
            {
                this.IsBusy = true;
                // A null row exits early, but the finally block still resets IsBusy.
                if (Row == null)
                {
                    return;
                }
                else if (await this.Dialogs.ConfirmAsync($"Pretende remover o registo {Row.Description}?\n\r\n\rTodas as leituras efetuadas vão ser perdidas", "Remover registo", okText: "Remover", cancelText: "Cancelar"))
                {
                    using (PrilaTec.Classes.DAL.Picking loDAL = new PrilaTec.Classes.DAL.Picking())
                    {
                        using (this.Dialogs.Loading("A remover..."))
                        {
                            // The server session is cleared first, and the local record and list
                            // entry are removed only if that call succeeds, so a failed call
                            // leaves everything in place.
                            Result<bool> Res = await SharedClass.APIService.ProductionPicking.ClearSession(SharedClass.Session.Company.Code, SharedClass.DeviceID, Row.PickingID);
                            if (Res.Status == StatusEnum.Success)
                            {
                                await loDAL.Remove(Row.PickingID);
                                this.Data.Remove(Row);
                                this.RaisePropertyChanged(nameof(Data));
                            }
                            else
                            {
                                // Uses the first error's message; if there is none, the message is
                                // null and the exception falls back to its default text.
                                throw new Exception(Res.Errors?.FirstOrDefault()?.Message);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                await this.Dialogs.AlertAsync(e.Message, Row.Description);

            }
            finally
            {
                this.IsBusy = false;
            }
        }

        private async Task ReadBarCode(string BarCode)
        {
            if (!string.IsNullOrEmpty(BarCode))
            {
                // An existing entry means this barcode is still being loaded, so a repeated read
                // does nothing.
                LoadItemStatus Item = this.LoadingItens.Where(b => b.BarCode.Equals(BarCode)).FirstOrDefault();
                if (Item == null)
                {
                    Item = new LoadItemStatus() { BarCode = BarCode, Status = LoadItemStatus.StatusEnum.Loading, Msg = "A carregar informações do código" };
                    this.LoadingItens.Add(Item);
                    try
                    {
                        List<Entity_Picking> Itens = new List<Entity_Picking>();
                        Result<IList<API_Picking>> ResPick = await SharedClass.APIService.ProductionPicking.Get(SharedClass.Session.Company.Code, SharedClass.DeviceID, BarCode);
                        if (ResPick.Status == StatusEnum.Success)
                        {
                            Item.Msg = "A Processar informações";
                            using (PrilaTec.Classes.DAL.Picking loDAL = new PrilaTec.Classes.DAL.Picking())
                            {
                                // Each API record becomes a local entity and is saved together
                                // with its details, converted from that same record.
                                ResPick.Return.ForEach(Row =>
                                {
                                    Entity_Picking Picking = new Entity_Picking(Row);
                                    loDAL.Save(Picking, Row.Details.Select(d => new PrilaTec.Classes.Entities.PickingDetail(Row, d)));
                                    Itens.Add(Picking);
                                });
                            }
                            // CheckEmpty is true here, so an empty API result throws. That sends
                            // the read to the catch block, which marks it as an error.
                            this.ProcessItens(Itens);
                            Item.Status = LoadItemStatus.StatusEnum.Success;
                            Item.Msg = "Processado com sucesso";
                            // Keeps the success message visible for a second before the finally
                            // block removes the entry.
                            await Task.Delay(1000);
                        }
                        else
                        {
                            throw new Exception(ResPick.Errors?.FirstOrDefault()?.Message);
                        }
                    }
                    catch (Exception e)
                    {
                        Item.Status = LoadItemStatus.StatusEnum.Error;
                        Item.Msg = "Erro ao processar";
                        await this.Dialogs.AlertAsync(e.Message, $"Código {BarCode}");
                        await Task.Delay(1000);
                    }
                    finally
                    {
                        // The entry is removed whether the read succeeded or failed, so the same
                        // barcode can be read again afterwards.
                        this.LoadingItens.Remove(Item);
                    }
                }
            }
        }

        /// <summary>
        /// Merges records into Data by PickingID. A match is replaced in its old position and a new
        /// ID is appended. For example, Data [A,B,C] with incoming B' and D becomes [A,B',C,D].
        /// </summary>
        private void ProcessItens(IEnumerable<Entity_Picking> Itens, bool CheckEmpty = true)
        {
            // Throws only when no records were found and CheckEmpty is true.
            if (!(Itens?.Any() ?? false) && CheckEmpty)
            {
                throw new Exception("Não foram encontrados registos");
            }
            else
            {
                foreach (Entity_Picking Row in Itens)
                {
                    Entity_Picking Old = this.Data.Where(t => t.PickingID.Equals(Row.PickingID)).FirstOrDefault();
                    int idx = -1;
                    if (Old != null)
                    {
                        idx = this.Data.IndexOf(Old);
                        // Removing and re-inserting at the same index keeps the list order stable
                        // while still notifying the view of the new object.
                        this.Data.RemoveAt(idx);
                    }
                    if (idx >= 0)
                    {
                        this.Data.Insert(idx, Row);
                    }
                    else
                    {
                        this.Data.Add(Row);
                    }
                }
                // Raised once after the whole batch rather than once per row.
                this.RaisePropertyChanged(nameof(Data));
            }
        }

        /// <summary>
        /// Not awaited by the command, so navigation errors are not caught here.
        /// </summary>
        private async void StartPicking()
        {
            await this.NavigationService.NavigateAsync("Picking.Picking");
        }

        /// <summary>
        /// Runs each time the page appears. It rebuilds Data from the local store, so records saved
        /// during earlier reads reappear, and records removed from the store stay gone.
        /// </summary>
        public async override void OnAppearing()
        {
            try
            {
                this.IsBusy = true;
                this.Data.Clear();
                using (PrilaTec.Classes.DAL.Picking loDAL = new PrilaTec.Classes.DAL.Picking())
                {
                    // CheckEmpty is false because an empty local store is a normal state and
                    // should show an empty list rather than an error.
                    this.ProcessItens(await loDAL.GetPicking(), false);
                }
            }
            catch (Exception e)
            {
                await this.Dialogs.AlertAsync(e.Message, "Erro ao Carregar");
            }
            finally
            {
                this.IsBusy = false;
            }
        }
    }
}
