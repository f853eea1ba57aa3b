/*
 * Drives the screen for one packing record: it receives the packing through navigation, loads its
 * stored photos into an observable list, and lets the user validate and save the quantity, take
 * new photos, and open, edit, delete or upload each photo. Every command leads into a private
 * method, and the four per-photo commands share PhotoActions, which picks its behaviour from a
 * numeric code. Photos are written to a device folder and recorded through DAL.Packing before they
 * join the list, so the list and the local store stay in step. Uploading needs the packing to
 * carry a SyncID.
 */
using Acr.UserDialogs;
using FFImageLoading;
using PrilaTec.Classes;
using PrilaTec.Classes.Entities;
using Midavo.API.Fact.Client.Entities;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Entities = PrilaTec.Classes.Entities;
using DAL = PrilaTec.Classes.DAL;

namespace PrilaTec.ViewModels.Packing
{
    public class Info : BaseViewModel
    {
        public DelegateCommand TakePhotoCommand { get; private set; }
        public DelegateCommand<Entities.PackingImages> RemoveImgCommand { get; private set; }
        public DelegateCommand<Entities.PackingImages> EditImgCommand { get; private set; }
        public DelegateCommand<Entities.PackingImages> SyncImageCommand { get; private set; }
        public DelegateCommand<Entities.PackingImages> OpenImageCommand { get; private set; }
        public DelegateCommand SaveCommand { get; private set; }
        /// <summary>
        /// Set from the "Item" navigation parameter; OnNavigatedTo leaves it alone once it holds a
        /// value.
        /// </summary>
        public Entities.Packing Packing { get => _Packing; set => SetProperty(ref _Packing, value); }

        /// <summary>
        /// Null until OnNavigatedTo loads the images for Packing.ID; adding or removing photos
        /// relies on it being loaded.
        /// </summary>
        public ObservableCollection<PackingImages> PackingImages { get => _PackingImages; set => SetProperty(ref _PackingImages, value); }

        #region Construtores
        public Info(INavigationService navigationService)
            : base(navigationService)
        {

            // Each command is enabled only while CanNavigate is true; ObservesCanExecute re-checks
            // this whenever that property raises a change notification.
            SaveCommand = new DelegateCommand(async () =>
            {
                await Save();
            }).ObservesCanExecute(() => CanNavigate);
            TakePhotoCommand = new DelegateCommand(async () =>
            {
                await TakePhoto();
            }).ObservesCanExecute(() => CanNavigate);
            // The four per-photo commands pass an action code to PhotoActions: 0 opens, 1 removes,
            // 2 edits, 3 uploads.
            OpenImageCommand = new DelegateCommand<PackingImages>(async (p) =>
            {
                await PhotoActions(0, p);
            }).ObservesCanExecute(() => CanNavigate);
            RemoveImgCommand = new DelegateCommand<PackingImages>(async (p) =>
            {
                await PhotoActions(1, p);
            }).ObservesCanExecute(() => CanNavigate);
            EditImgCommand = new DelegateCommand<PackingImages>(async (p) =>
            {
                await PhotoActions(2, p);
            }).ObservesCanExecute(() => CanNavigate);
            SyncImageCommand = new DelegateCommand<PackingImages>(async (p) =>
            {
                await PhotoActions(3, p);
            }).ObservesCanExecute(() => CanNavigate);
        }
        #endregion
        #region Métodos

        /// <summary>
        /// Does nothing when no packing is loaded or it is already synced, so a synced packing is
        /// not saved again from here. A failed validation keeps the user on the page, since
        /// ValidateInput has already shown the reason.
        /// </summary>
        private async Task Save()
        {
            if (Packing != null && !Packing.Sync)
            {
                if (await ValidateInput())
                {
                    using (var loDAL = new DAL.Packing())
                    {
                        await loDAL.Save(Packing);
                    }
                    await NavigationService.GoBackAsync();
                }

            }
        }

        /// <summary>
        /// Uploads one unsynced photo and marks it synced; a photo already synced is skipped.
        /// Problems are thrown rather than shown so PhotoActions can display them in one place.
        /// Packing.SyncID must have a value, as .Value is read directly.
        /// </summary>
        private async Task SyncImage(Entities.PackingImages Photo)
        {
            if (!Photo.Sync)
            {
                if (File.Exists(Photo.URL))
                {
                    byte[] photo;
                    // The whole file is read into memory because the request carries the image as
                    // a byte array.
                    using (FileStream oFile = File.Open(Photo.URL, FileMode.Open))
                    {
                        photo = new BinaryReader(oFile).ReadBytes((int)oFile.Length);
                    }

                    Midavo.API.Fact.Client.Result<ProductionPackingImages> loResult = await SharedClass.APIService.ProductionPacking.SaveImage(
                        SharedClass.Session.Company.Code,
                        SharedClass.DeviceID,
                        new ProductionPackingImagesSave
                        {
                            LineID = Packing.LineID,
                            PackingLineID = Packing.SyncID.Value,
                            Obs = Photo.Obs,
                            BarCode = Packing.BarCode,
                            File = Photo.URL,
                            FileName = Path.GetFileName(Photo.URL),
                            Data = photo
                        });
                    // Dropping the reference lets the buffer be collected while the local record
                    // is updated.
                    photo = null;
                    // The server ID and sync time are written onto the photo before SaveImg, so
                    // the stored record carries them.
                    if (loResult.Status == Midavo.API.Fact.Client.StatusEnum.Sucess)
                    {
                        Photo.Sync = true;
                        Photo.SyncOn = DateTime.Now;
                        Photo.SyncID = loResult.Return.ID;
                        using (var loDAL = new DAL.Packing())
                        {
                            await loDAL.SaveImg(Photo);
                        }
                        // Removing the local copy depends on a setting; a delete failure is
                        // ignored because the upload and record update have already succeeded.
                        if (SharedClass.Settings.Application.Packing.ClearPhotoOnSync)
                        {
                            try
                            {
                                File.Delete(Photo.URL);
                            }
                            catch (Exception oEx)
                            {
                            }

                        }
                    }
                    else
                    {
                        // A failed result becomes an exception carrying the first error message,
                        // which PhotoActions shows as an alert.
                        throw new Exception(loResult?.Errors?.FirstOrDefault()?.Message);
                    }
                }
                else
                {
                    throw new Exception("Imagem não encontrada");
                }
            }
        }

        /// <summary>
        /// Code 0 opens the image page only for synced photos, 1 deletes after confirmation, 2
        /// opens the same page without the sync check, 3 uploads and shows any error as an alert;
        /// any other code does nothing.
        /// </summary>
        private async Task PhotoActions(int Action, PackingImages Photo)
        {
            switch (Action)
            {
                case 0:
                    if (Photo.Sync)
                    {
                        await NavigationService.NavigateAsync(
                            "Packing.Info.Img",
                            ("Image", Photo));
                    }
                    break;
                case 1:
                    if (await Dialogs.ConfirmAsync("Deseja eliminar a imagem?", null, "Sim", "Não"))
                    {
                        using (var loDAL = new DAL.Packing())
                        {
                            await loDAL.RemoveImg(Photo);
                        }
                        // The list changes only after the stored record is removed, so if
                        // RemoveImg throws the photo stays visible.
                        PackingImages.Remove(Photo);
                    }
                    break;
                case 2:
                    // Passes the same object held in PackingImages, so InfoImg works on the list's
                    // instance.
                    await NavigationService.NavigateAsync("Packing.Info.Img", ("Image", Photo));
                    break;
                case 3:
                    try
                    {
                        await SyncImage(Photo);
                    }
                    catch (Exception oEx)
                    {
                        await Dialogs.AlertAsync(oEx.Message);
                    }
                    break;
            }

        }

        /// <summary>
        /// The IsBusy check stops a second capture from starting while one is running; when the
        /// user cancels, photo is null and nothing is written.
        /// </summary>
        private async Task TakePhoto()
        {
            try
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                var photo = await MediaPicker.CapturePhotoAsync(new MediaPickerOptions { Title = this.Packing.ProductDescription });
                if (photo != null)
                {
                    // Each packing gets its own folder named by BarCode, and the tick count keeps
                    // names apart; e.g. BarCode "A1", Ticks 500 and a ".jpg" capture give
                    // Photos/A1/PackingFoto_500.jpg.
                    FileInfo NewFile = new FileInfo(Path.Combine(SharedClass.Settings.Application.Direcotries.Photos, this.Packing.BarCode, "PackingFoto_" + DateTime.Now.Ticks.ToString() + Path.GetExtension(photo.FileName)));

                    if (!NewFile.Directory.Exists)
                        NewFile.Directory.Create();

                    using (var stream = await photo.OpenReadAsync())
                    using (var newStream = File.OpenWrite(NewFile.FullName))
                        await stream.CopyToAsync(newStream);
                    // FileInfo caches its state, so Refresh is needed before Exists reflects the
                    // file just written.
                    NewFile.Refresh();
                    if (NewFile.Exists)
                    {
                        // Packing links the image to the local packing ID, and a fresh RecordID
                        // identifies this image.
                        var Image = new PackingImages
                        {
                            Packing = Packing.ID,
                            PackingID = Packing.PackingID,
                            RecordID = Guid.NewGuid(),
                            Name = NewFile.Name,
                            URL = NewFile.FullName
                        };
                        // The record is stored before the image joins the list, so a failure lands
                        // in the catch and the list is left unchanged.
                        using (var loDAL = new DAL.Packing())
                        {
                            await loDAL.SaveImg(Image);
                        }
                        PackingImages.Add(Image);
                    }
                    else
                    {
                        await Dialogs.AlertAsync("Não foi possível gravar a imagem\n\r\n\rTente novamente", null);
                    }
                }

            }
            catch (Exception Error)
            {
                await Dialogs.AlertAsync("Não foi possível gravar a imagem\n\r\n\r" + Error.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Each failed check is thrown so one catch shows whichever message applies and returns
        /// false. Example: MissingQtd 10 and PackingQtd 12 fail unless AllowExceedQuantities is
        /// set, with 10 shown to three decimals; PackingQtd 10 passes.
        /// </summary>
        private async Task<bool> ValidateInput()
        {
            try
            {
                if (!Packing.PackingQtd.HasValue)
                    throw new Exception("É obrigatório definir a quantidade do packing");

                if (Packing.PackingQtd > Packing.MissingQtd && !SharedClass.Settings.Application.Packing.AllowExceedQuantities)
                    throw new Exception("A quantidade não deve execeder " + Packing.MissingQtd.ToString("n3"));

                return true;
            }
            catch (Exception Error)
            {
                await Dialogs.AlertAsync(Error.Message, "ERRO");
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Runs its loading only while Packing is null, so coming back from the image page keeps
        /// the current packing and list instead of reloading them. A missing "Item" parameter shows
        /// an alert and goes back.
        /// </summary>
        public override async void OnNavigatedTo(Prism.Navigation.INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (Packing == null)
            {
                parameters.TryGetValue("Item", out Entities.Packing Item);
                if (Item == null)
                {
                    Dialogs.Alert("O packing não foi encontrado");
                    await NavigationService.GoBackAsync();
                }
                else
                {
                    Packing = Item;
                }
                if (Packing != null)
                {
                    Title = Packing.ProductDescription;
                    // Images are read once per page instance, keyed by the local Packing.ID.
                    if (PackingImages == null)
                    {
                        using (var loDAL = new DAL.Packing())
                        {
                            var loData = await loDAL.GetImages(Packing.ID);
                            this.PackingImages = new ObservableCollection<PackingImages>(loData);
                        }
                    }
                }

            }
        }

        private Entities.Packing _Packing;
        private ObservableCollection<PackingImages> _PackingImages;

    }


}
