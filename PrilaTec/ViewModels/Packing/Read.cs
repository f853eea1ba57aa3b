/*
 * Drives a packing screen that reads barcodes, fetches each one's production packing from the API,
 * stores it through the local Packing DAL and shows the rows for SelectedDate split into a pending
 * group and a synced group. _AllRows is the master list that every command reads and edits. Data
 * holds only the groups the view binds to, and ToSync is recounted from _AllRows after each load
 * or removal. RefreshData runs whenever the page appears and rebuilds both. Sync sends pending
 * rows that have a quantity, marks and saves those the API answers for, uploads their photos,
 * shows a result dialog and then reloads.
 */
using Midavo.API.Fact.Client;
using Midavo.API.Fact.Client.Entities;
using PrilaTec.Classes;
using PrilaTec.Classes.DAL;
using PrilaTec.Classes.Entities;
using Midavo.Extensions;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Entities = PrilaTec.Classes.Entities;

namespace PrilaTec.ViewModels.Packing
{
    public class Read : BaseViewModel
    {
        /// <summary>
        /// Used here only to open the sync result dialog at the end of Sync.
        /// </summary>
        protected IDialogService _dialogService;


        /// <summary>
        /// Every row loaded for SelectedDate, synced or not, plus rows read since. The groups in
        /// Data hold some of these same objects, so RemoveItem removes a row from both by
        /// reference.
        /// </summary>
        private List<PrilaTec.Classes.Entities.Packing> _AllRows;

        public DelegateCommand RefreshDataCommand { get; private set; }
        public DelegateCommand SaveCommand { get; private set; }
        public DelegateCommand SyncCommand { get; private set; }
        public DelegateCommand<string> ReadBarCodeCommand { get; private set; }
        public DelegateCommand<PrilaTec.Classes.Entities.Packing> RemoveItemCommand { get; private set; }
        public DelegateCommand<PrilaTec.Classes.Entities.Packing> SelectItemCommand { get; private set; }
        public DelegateCommand<PrilaTec.Classes.Entities.Grouping<ReadGroup, PrilaTec.Classes.Entities.Packing>> ExpandCollapseCommand { get; private set; }


        /// <summary>
        /// Holds at most two groups, one per Synced value. RefreshData puts the pending group
        /// first, but ReadBarCode may append a new pending group after an existing synced one.
        /// </summary>
        private ObservableCollection<PrilaTec.Classes.Entities.Grouping<ReadGroup, PrilaTec.Classes.Entities.Packing>> _Data;
        public ObservableCollection<PrilaTec.Classes.Entities.Grouping<ReadGroup, PrilaTec.Classes.Entities.Packing>> Data
        {
            get => _Data; set
            {
                SetProperty(ref _Data, value);
            }
        }

        /// <summary>
        /// Only the Date part is used by RefreshData, and this setter does not reload the rows by
        /// itself.
        /// </summary>
        private DateTime _SelectedDate = DateTime.Now.Date;
        public DateTime SelectedDate
        {
            get => _SelectedDate; set
            {
                SetProperty(ref _SelectedDate, value);
            }
        }

        /// <summary>
        /// Counts pending rows that have a PackingQtd, which are the rows Sync would send. A
        /// pending row without a quantity is shown but not counted.
        /// </summary>
        private int _ToSync;
        public int ToSync
        {
            get { return _ToSync; }
            set { SetProperty(ref _ToSync, value); }
        }



        /// <summary>
        /// Sent with every row in one Sync run and stamped on the rows that run marks as synced. It
        /// is renewed after the reload so the next run's rows can be told apart.
        /// </summary>
        private Guid SessionID = Guid.NewGuid();

        /// <summary>
        /// Every command except SyncCommand is enabled only while CanNavigate is true. SyncCommand
        /// has no such condition.
        /// </summary>
        public Read
            (INavigationService navigationService
            , IDialogService dialogService
            ) : base(navigationService)
        {
            this.Title = "Packing";
            this._dialogService = dialogService;
            ReadBarCodeCommand = new DelegateCommand<string>(async p => await ReadBarCode(p)).ObservesCanExecute(() => CanNavigate);
            RefreshDataCommand = new DelegateCommand(async () => await RefreshData()).ObservesCanExecute(() => CanNavigate);
            RemoveItemCommand = new DelegateCommand<PrilaTec.Classes.Entities.Packing>(async i => await RemoveItem(i)).ObservesCanExecute(() => CanNavigate);
            SelectItemCommand = new DelegateCommand<PrilaTec.Classes.Entities.Packing>(async i => await SelectItem(i)).ObservesCanExecute(() => CanNavigate);
            ExpandCollapseCommand = new DelegateCommand<Grouping<ReadGroup, PrilaTec.Classes.Entities.Packing>>(i => ExpandCollapse(i)).ObservesCanExecute(() => CanNavigate);
            
            SyncCommand = new DelegateCommand(async () => await Sync());
        }

        private void ExpandCollapse(Grouping<ReadGroup, PrilaTec.Classes.Entities.Packing> Group)
        {
            if (Group == null)
                return;

            // The synced group starts empty and collapsed (RefreshData) and is only filled from
            // _AllRows when expanded. Collapsing clears the group but not _AllRows, so expanding
            // again rebuilds it without duplicates.
            Group.Key.Expandaded = !Group.Key.Expandaded;

            // Only rows whose Sync equals the group's Synced flag are added. For example,
            // expanding the synced group while _AllRows holds 5 synced and 2 pending rows adds the
            // 5.
            if (Group.Key.Expandaded)
                _AllRows
                    .Where(t => t.Sync == Group.Key.Synced)
                    .ForEach(t => Group.Add(t));
            else
                Group.Clear();
        }

        /// <summary>
        /// Opens the info page with the chosen row passed as the navigation parameter "Item".
        /// </summary>
        private async Task SelectItem(PrilaTec.Classes.Entities.Packing Item)
        {
            await this.NavigationService.NavigateAsync("Packing.Info", ("Item", Item));
        }

        private async Task RemoveItem(PrilaTec.Classes.Entities.Packing Item)
        {
            if (Item == null)
                return;

            // Nothing is deleted unless the user confirms. The prompt names the row by its
            // ProductDescription.
            if (await Dialogs.ConfirmAsync($"Deseja remover o registo '{Item.ProductDescription}'", null, "Sim", "Não"))
            {
                using (PrilaTec.Classes.DAL.Packing loDAL = new PrilaTec.Classes.DAL.Packing())
                {
                    // The stored record is deleted first. Then the same object is dropped from
                    // _AllRows and from the group whose Synced flag matches the row's Sync.
                    await loDAL.Remove(Item.ID);
                    this._AllRows.Remove(Item);
                    PrilaTec.Classes.Entities.Grouping<ReadGroup, PrilaTec.Classes.Entities.Packing> c = Data.Where(t => t.Key.Synced == Item.Sync).FirstOrDefault();
                    if (c != null)
                    {
                        c.Remove(Item);
                        // A group left empty is taken out of Data, so the view shows no empty
                        // header.
                        if (!c.Any())
                            Data.Remove(c);
                    }
                }
                this.ToSync = this._AllRows.Count(t => !t.Sync && t.PackingQtd.HasValue);
            }
        }

        /// <summary>
        /// Replaces _AllRows and Data wholesale, so earlier group objects and their expand states
        /// are discarded.
        /// </summary>
        private async Task RefreshData()
        {
            using (PrilaTec.Classes.DAL.Packing loDAL = new PrilaTec.Classes.DAL.Packing())
            {
                List<PrilaTec.Classes.Entities.Packing> loData = await loDAL.GetPacking(this.SelectedDate.Date);

                this._AllRows = loData;

                this.Data = new ObservableCollection<PrilaTec.Classes.Entities.Grouping<ReadGroup, PrilaTec.Classes.Entities.Packing>>();

                // The pending group starts expanded and already holds its rows. Each group is
                // added only if at least one row of its kind exists, so a day with no rows leaves
                // Data empty.
                if (loData.Any(t => !t.Sync))
                    this.Data.Add(new PrilaTec.Classes.Entities.Grouping<ReadGroup, PrilaTec.Classes.Entities.Packing>(new ReadGroup(Synced: false, Expandaded: true), loData.Where(t => !t.Sync)));

                if (loData.Any(t => t.Sync))
                    this.Data.Add(new PrilaTec.Classes.Entities.Grouping<ReadGroup, PrilaTec.Classes.Entities.Packing>(new ReadGroup(Synced: true, Expandaded: false), new List<PrilaTec.Classes.Entities.Packing>()));

                // Example: four rows, two synced and two pending, where one pending row has no
                // PackingQtd, give ToSync = 1.
                this.ToSync = _AllRows.Count(t => !t.Sync && t.PackingQtd.HasValue);
            }
        }

        private async Task ReadBarCode(string BarCode)
        {
            try
            {
                // A call made while IsBusy is set returns without reading anything.
                if (IsBusy) return;

                IsBusy = true;

                // A null or empty barcode does nothing apart from setting and clearing IsBusy.
                if (!string.IsNullOrEmpty(BarCode))
                {
                    using (Dialogs.Loading("A carregar informação requisição"))
                    {

                        // Duplicates are looked for only among pending rows, in _AllRows, as a
                        // collapsed group holds none. A barcode that was already synced can be read
                        // again without asking.
                        Grouping<ReadGroup, Entities.Packing> Group = Data.Where(t=>!t.Key.Synced).FirstOrDefault();
                        // If the user declines, the method returns before any API call, and the
                        // finally block still clears IsBusy.
                        if (this._AllRows.Any(d => !d.Sync && d.BarCode.Equals(BarCode)))
                            if (!await Dialogs.ConfirmAsync("Já existe um packing para este código de barras que não foi sincronizado!\n\r\n\rDeseja adicionar um novo?", null, "Sim", "Não"))
                                return;

                        // Looks up the barcode for the session company. Any status other than Ok
                        // becomes an exception carrying the first error message, which the catch
                        // below shows as an alert.
                        Result<ProductionPacking> Result = await SharedClass.APIService.ProductionPacking.Get(SharedClass.Session.Company.Code, BarCode);

                        if (Result.Status == StatusEnum.Ok)
                        {
                            // When no pending group is on screen, for example after every row was
                            // synced, a new one is created expanded and appended.
                            if (Group == null)
                            {
                                Group = new Grouping<ReadGroup, Entities.Packing>(new ReadGroup(Synced: false, Expandaded: true));
                                this.Data.Add(Group);
                            }

                            using (PrilaTec.Classes.DAL.Packing loDAL = new PrilaTec.Classes.DAL.Packing())
                            {
                                // The row is built from the API result and saved before it is
                                // added in memory, so a save that throws leaves _AllRows and Data
                                // unchanged.
                                Entities.Packing Packing = new Entities.Packing(Result.Return);
                                await loDAL.Save(Packing);
                                this._AllRows.Add(Packing);
                                // A collapsed group takes its rows from _AllRows when expanded.
                                if (Group.Key.Expandaded)
                                    Group.Add(Packing);
                            }
                        }
                        else
                            throw new Exception(Result.Errors?.FirstOrDefault()?.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure in a read, API errors included, ends here as an alert showing the
                // exception message.
                await Dialogs.AlertAsync(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task Sync()
        {
            try
            {
                // Deferred query: it is evaluated again at each Any and foreach below rather than
                // fixed here. Only pending rows that have a PackingQtd qualify.
                IEnumerable<Entities.Packing> toSyncRows = this._AllRows
                        .Where(t => !t.Sync && t.PackingQtd.HasValue);

                // With nothing to send, Sync does nothing at all: there is no prompt, no dialog
                // and no reload.
                if (toSyncRows?.Any() == true)
                {
                    if (await Dialogs.ConfirmAsync("Deseja sincronizar os dados?", null, "Sim", "Não"))
                    {

                        using (var Dialog = Dialogs.Loading("A enviar packing"))
                        using (PrilaTec.Classes.DAL.Packing loDAL = new PrilaTec.Classes.DAL.Packing())
                        {
                            // Images are read before the rows are marked, but they are filtered in
                            // the image loop after marking. So photos of rows synced just now go out in
                            // the same run, because their SyncID, needed by SyncImage, is set in
                            // the row loop.
                            List<PackingImages> _Images = await loDAL.GetImages2Sync();

                            List<string> lErrors = new List<string>();
                            if (toSyncRows?.Any() == true)
                            {
                                // One call sends every qualifying row, each tagged with the
                                // configured document serie and this run's SessionID.
                                // GetValueOrDefault would give 0 for a missing quantity, but the
                                // filter already excludes such rows.
                                Result<List<ProductionPackingSaveReturn>> liResult = await SharedClass.APIService
                                                                                                    .ProductionPacking
                                                                                                    .Save(SharedClass.Session.Company.Code, SharedClass.DeviceID, toSyncRows
                                                                                                                                                                    .Select(b => new ProductionPackingSave()
                                                                                                                                                                    {
                                                                                                                                                                        DocumentSerie = SharedClass.Settings.Application.Packing.Serie,
                                                                                                                                                                        SessionID = SessionID,
                                                                                                                                                                        BarCode = b.BarCode,
                                                                                                                                                                        Line = b.LineID,
                                                                                                                                                                        Quantity = b.PackingQtd.GetValueOrDefault(),
                                                                                                                                                                        CloseLine = b.CloseLine
                                                                                                                                                                    }).ToList());

                                if (liResult.Status == StatusEnum.Ok)
                                {
                                    Dialog.Title = "A gravar packing";

                                    // The foreach runs the deferred filter again. Each row is
                                    // tested before it is marked, so marking rows inside the loop
                                    // does not make it skip any.
                                    foreach (Entities.Packing Row in toSyncRows)
                                    {
                                        // Replies are matched to rows by LineID. A row the API did
                                        // not answer for is skipped and stays pending, so it is
                                        // sent again on the next Sync. For example, three rows
                                        // sent and two replies leave one row with Sync false.
                                        ProductionPackingSaveReturn Item = liResult.Return.Where(t => t.Line.Equals(Row.LineID)).FirstOrDefault();

                                        if (Item == null)
                                            continue;

                                        Row.Sync = true;
                                        Row.SyncOn = DateTime.Now;
                                        Row.SyncID = Item.SyncID;
                                        Row.NewDocMask = Item?.DocMask;
                                        Row.NewLine = Item?.NewLine;
                                        Row.SessionID = SessionID;

                                        await loDAL.Save(Row);
                                    }
                                }
                                else
                                    throw new Exception(liResult?.Errors?.FirstOrDefault()?.Message);

                                //Envio de imagens
                                if (_Images?.Any() == true)
                                {
                                    // Set once, before the photo loop.
                                    Dialog.PercentComplete = 10;
                                    Dialog.Title = "A enviar imagens";

                                    // Each photo is tried on its own. A failure is recorded with
                                    // the photo's name and the loop carries on, and all recorded
                                    // errors are shown together in one alert afterwards.
                                    foreach (var Photo in _Images)
                                    {
                                        try
                                        {
                                            // Photos are linked to rows by comparing Packing with
                                            // the row ID. Photos of rows that are not in _AllRows,
                                            // such as rows of another date, and photos of rows
                                            // still pending are skipped.
                                            Entities.Packing Packing = this._AllRows.Where(p => p.ID == Photo.Packing).FirstOrDefault();

                                            if (Packing?.Sync == true)
                                                await SyncImage(Packing, Photo);
                                        }
                                        catch (Exception ex)
                                        {
                                            lErrors.Add($"Imagem {Photo.Name}:{ex.Message}");
                                        }
                                    }
                                    if (lErrors.Any())
                                        await Dialogs.AlertAsync(string.Join("\n", lErrors));
                                }
                            }
                        }

                        // Rows are picked by SessionID before RefreshData replaces _AllRows and
                        // before the ID is renewed, so the result dialog lists only the rows
                        // stamped in this run. Moving this below RefreshData would always give an
                        // empty list.
                        SharedClass.ShowDialogAsync<bool>(_dialogService, "Packing.SyncResult", new DialogParameters { { "Rows", this._AllRows.Where(s => s.SessionID.Equals(SessionID)).ToList() } });


                        await RefreshData();
                        SessionID = Guid.NewGuid();
                    }
                }
            }
            catch (Exception ex)
            {
                // A non-Ok save reply or a row save that throws ends up here. Rows already marked
                // stay saved, but the result dialog is not shown and the rows are not reloaded.
                await Dialogs.AlertAsync(ex.Message);
            }
        }

        /// <summary>
        /// Photos already marked Sync are skipped silently. A missing file throws, and Sync adds
        /// that to its error list.
        /// </summary>
        private async Task SyncImage(Entities.Packing Packing, PackingImages Photo)
        {
            if (!Photo.Sync)
            {
                if (File.Exists(Photo.URL))
                {
                    byte[] Data;
                    using (FileStream Stream = File.Open(Photo.URL, FileMode.Open))
                    {

                        // The whole file is read into a single buffer sized from the stream length
                        // and sent in the request.
                        Data = new byte[Stream.Length];
                        await Stream.ReadAsync(Data, 0, (int)Stream.Length);
                    }

                    // PackingLineID uses the row's SyncID. Sync sets SyncID together with Sync =
                    // true, which is the condition under which Sync calls this method.
                    Result<ProductionPackingImages> Result = await
                        SharedClass.APIService.ProductionPacking.SaveImage(SharedClass.Session.Company.Code, SharedClass.DeviceID, new ProductionPackingImagesSave()
                        {
                            LineID = Packing.LineID,
                            PackingLineID = Packing.SyncID.Value,
                            Obs = Photo.Obs,
                            BarCode = Packing.BarCode,
                            File = Photo.URL,
                            FileName = Path.GetFileName(Photo.URL),
                            Data = Data
                        });

                    Data = null;

                    if (Result.Status == StatusEnum.Ok)
                    {
                        // The path is kept here because URL may be cleared next, and the file can
                        // then still be deleted after the record is saved.
                        string FilePath = Photo.URL;
                        Photo.Sync = true;
                        Photo.SyncOn = DateTime.Now;
                        Photo.SyncID = Result.Return.ID;
                        Photo.URL = SharedClass.Settings.Application.Packing.ClearPhotoOnSync ? null : Photo.URL;
                        // The photo record is saved as synced before the file is deleted. A failed
                        // delete is ignored, so the record stays synced even if the file remains
                        // on disk.
                        using (PrilaTec.Classes.DAL.Packing loDAL = new PrilaTec.Classes.DAL.Packing())
                            await loDAL.SaveImg(Photo);
                        if (SharedClass.Settings.Application.Packing.ClearPhotoOnSync)
                        {
                            try
                            {
                                File.Delete(FilePath);
                            }
                            catch (Exception) { }
                        }
                    }
                    else
                        throw new Exception(Result.Errors?.FirstOrDefault()?.Message);
                }
                else
                    throw new Exception($"Imagem não encontrada");
            }
        }

        /// <summary>
        /// Reloads the rows for SelectedDate each time the page appears, which replaces the groups
        /// and their expand states.
        /// </summary>
        public override async void OnAppearing()
        {
            base.OnAppearing();
            await RefreshData();
        }
    }
}
