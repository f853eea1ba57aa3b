/*
 * End-to-end packing facts run through the app host. OpenPacking logs in, deletes today's unsynced
 * lines and navigates to Read, whose Data groups lines under a key with a Synced flag. Lines are
 * read by barcode and edited on Info (quantity and photos, entered as a file path). Photos are
 * viewed on InfoImg, and lines are synced, with results checked against the page models, the files
 * on disk and the local store read through DAL.Packing. Settings a fact switches on are reset in
 * finally blocks, so the other facts in the App collection see the defaults.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using FormsHost;
using PrilaTec.ViewModels;
using PrilaTec.ViewModels.Packing;
using Xunit;
using static PrilaTec.Tests.AppFixture;
using DAL = PrilaTec.Classes.DAL;
using Entities = PrilaTec.Classes.Entities;

namespace PrilaTec.Tests
{
    /// <summary>
    /// Packing: reading lines, their info and photos, the image view and the sync, run through the
    /// app as App joins them.
    /// </summary>
    [Collection("App")]
    public class PackingTests
    {
        readonly AppFixture _App;

        public PackingTests(AppFixture App)
        {
            _App = App;
        }

        [Fact]
        public void ReadRefusesAnUnknownBarcodeSavesAKnownOneAndRemovesIt()
        {
            Read Read = OpenPacking();

            // An unknown code shows a message and adds nothing.
            Run(() => Read.ReadBarCodeCommand.Execute("XPTO"));
            Assert.Contains("Não foi encontrado packing com o código XPTO", Shown);
            Tap("OK");

            Entities.Packing Row = ReadLine(Read, "OF20250001-1");
            Assert.Equal("Mesa de carvalho 160x90", Row.ProductDescription);
            // A known line goes into the unsynced group and is stored at once. Removing it with
            // Sim deletes it, and the unsynced group disappears once it is empty.
            Assert.Contains(Read.Data.Single(g => !g.Key.Synced), p => p == Row);
            Assert.Contains(Stored(), p => p.ID == Row.ID);

            Run(() => Read.RemoveItemCommand.Execute(Row));
            Tap("Sim");
            Assert.DoesNotContain(Stored(), p => p.ID == Row.ID);
            Assert.DoesNotContain(Read.Data, g => !g.Key.Synced);
        }

        [Fact]
        public void LineInfoRefusesAQuantityPastTheMissingOneUnlessAllowed()
        {
            Read Read = OpenPacking();
            Entities.Packing Row = ReadLine(Read, "OF20250001-2");
            Info Info = OpenInfo(Read, Row);

            Run(() =>
            {
                // One more than the missing quantity is refused, and Info stays on top.
                Info.Packing.PackingQtd = Row.MissingQtd + 1;
                Info.SaveCommand.Execute();
            });
            Assert.Contains("A quantidade não deve execeder", Shown);
            Tap("OK");
            Assert.Same(Info, ViewModel<Info>());

            try
            {
                SharedClass.Settings.Application.Packing.AllowExceedQuantities = true;
                // With AllowExceedQuantities the same save goes through. The app returns to Read,
                // and ToSync counts the one pending line.
                Run(() => Info.SaveCommand.Execute());
            }
            finally
            {
                SharedClass.Settings.Application.Packing.AllowExceedQuantities = false;
            }
            Assert.Same(Read, ViewModel<Read>());
            Assert.Equal(Row.MissingQtd + 1, Stored().Single(p => p.ID == Row.ID).PackingQtd);
            Assert.Equal(1, Read.ToSync);
        }

        [Fact]
        public void PhotosAreTakenEditedOnTheImageViewAndRemoved()
        {
            Read Read = OpenPacking();
            Info Info = OpenInfo(Read, ReadLine(Read, "OF20250001-1"));

            Entities.PackingImages Photo = TakePhoto(Info);
            // The photo is copied into the photos directory under a name that starts with the
            // line's barcode.
            Assert.StartsWith(Path.Combine(SharedClass.Settings.Application.Direcotries.Photos, "OF20250001-1"), Photo.URL);
            Assert.True(File.Exists(Photo.URL));

            Run(() => Info.EditImgCommand.Execute(Photo));
            InfoImg Img = ViewModel<InfoImg>();
            Assert.Same(Photo, Img.Image);
            // Obs is edited on InfoImg, and going back must leave the change stored.
            Run(() => Img.Image.Obs = "Canto riscado");
            Screen.Do("back");
            Assert.Same(Info, ViewModel<Info>());
            Assert.Equal("Canto riscado", Images(Info.Packing).Single().Obs);

            Run(() => Info.RemoveImgCommand.Execute(Photo));
            Tap("Sim");
            Assert.Empty(Info.PackingImages);
            Assert.Empty(Images(Info.Packing));
            // Removing a photo also deletes its file.
            Assert.False(File.Exists(Photo.URL));
        }

        [Fact]
        public void SyncSendsPendingLinesAndTheirImagesThenGroupsThemAsSynced()
        {
            Read Read = OpenPacking();
            Entities.PackingImages Photo = PendingLineWithPhoto(Read, "2000000000015", out Entities.Packing Row);

            Run(() => Read.SyncCommand.Execute());
            Tap("Sim");
            // Confirming the sync opens SyncResult listing the sent line; Fechar closes it.
            SyncResult Result = ViewModel<SyncResult>();
            Assert.Equal(Row.ID, Result.Rows.Single().ID);
            Tap("Fechar");

            Entities.Packing Synced = Stored().Single(p => p.ID == Row.ID);
            Assert.True(Synced.Sync);
            Assert.NotNull(Synced.SyncID);
            Assert.StartsWith("DF ", Synced.NewDocMask);
            Entities.PackingImages Image = Images(Synced).Single();
            Assert.True(Image.Sync);
            // The photo file stays because ClearPhotoOnSync is off by default.
            Assert.True(File.Exists(Photo.URL));

            Assert.DoesNotContain(Read.Data, g => !g.Key.Synced);
            var Group = Read.Data.Single(g => g.Key.Synced);
            // The synced group starts collapsed with no items; ExpandCollapse shows its lines and
            // a second call hides them again.
            Assert.Empty(Group);
            Run(() => Read.ExpandCollapseCommand.Execute(Group));
            Assert.Contains(Group, p => p.ID == Row.ID);
            Run(() => Read.ExpandCollapseCommand.Execute(Group));
            Assert.Empty(Group);
        }

        [Fact]
        public void AFailedImageSyncKeepsTheImageUnsyncedAndTheLineSyncsItAloneDeletingItOnlyWithTheSetting()
        {
            Read Read = OpenPacking();
            Entities.PackingImages Photo = PendingLineWithPhoto(Read, "OF20250001-1", out Entities.Packing Row);
            // The file is moved aside so the image sync fails with "Imagem não encontrada". The
            // line itself still syncs, while the image stays unsynced.
            File.Move(Photo.URL, Photo.URL + ".aside");

            Run(() => Read.SyncCommand.Execute());
            Tap("Sim");
            Assert.Contains("Imagem não encontrada", Shown);
            Tap("OK");
            Tap("Fechar");
            Assert.True(Stored().Single(p => p.ID == Row.ID).Sync);
            Assert.False(Images(Row).Single().Sync);

            File.Move(Photo.URL + ".aside", Photo.URL);
            Run(() => Read.ExpandCollapseCommand.Execute(Read.Data.Single(g => g.Key.Synced)));
            Info Info = OpenInfo(Read, Read.Data.Single(g => g.Key.Synced).Single(p => p.ID == Row.ID));
            try
            {
                SharedClass.Settings.Application.Packing.ClearPhotoOnSync = true;
                // Finds the number of the control rendered as {f2f1} in the page text. Tapping it
                // syncs the line's image alone now that the file is back, and with
                // ClearPhotoOnSync on the file is deleted afterwards.
                Match Cloud = Regex.Match(Shown, @"\[(\d+)\] \{f2f1\}\r?\n");
                Assert.True(Cloud.Success, Shown);
                Screen.Do("tap " + Cloud.Groups[1].Value);
            }
            finally
            {
                SharedClass.Settings.Application.Packing.ClearPhotoOnSync = false;
            }
            Assert.True(Images(Row).Single().Sync);
            Assert.False(File.Exists(Photo.URL));
        }

        /// <summary>
        /// Logs in, drops the pending lines other tests left and opens the packing page.
        /// </summary>
        Read OpenPacking()
        {
            _App.Login();
            Run(async () =>
            {
                using (var Dal = new DAL.Packing())
                    foreach (var Pending in (await Dal.GetPacking(DateTime.Today)).Where(p => !p.Sync))
                        await Dal.Remove(Pending.ID);
            });
            Run(() => ViewModel<MainPageViewModel>().NavigateToCommand.Execute("Packing"));
            return ViewModel<Read>();
        }

        static Entities.Packing ReadLine(Read Read, string BarCode)
        {
            Run(() => Read.ReadBarCodeCommand.Execute(BarCode));
            // Last is taken so the line just read is returned even if the group already holds one
            // with the same barcode.
            return Read.Data.Single(g => !g.Key.Synced).Last(p => p.BarCode == BarCode);
        }

        static Info OpenInfo(Read Read, Entities.Packing Row)
        {
            Run(() => Read.SelectItemCommand.Execute(Row));
            return ViewModel<Info>();
        }

        /// <summary>
        /// A photo through the camera stand-in, which asks for an image file path.
        /// </summary>
        static Entities.PackingImages TakePhoto(Info Info)
        {
            // Each call writes a few bytes to a unique temporary path, so facts never share a
            // file.
            string Png = Path.Combine(Path.GetTempPath(), $"packing-{Guid.NewGuid():N}.png");
            File.WriteAllBytes(Png, new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            Run(() => Info.TakePhotoCommand.Execute());
            // The photo prompt is an entry numbered 1. The path is typed into it and OK confirms
            // it, and the new image is then the last one on Info.
            Assert.Contains("[1] entry: (Image file path)", Shown);
            Screen.Do("type 1 " + Png);
            Tap("OK");
            return Info.PackingImages.Last();
        }

        /// <summary>
        /// A line read, given a quantity within the missing one and a photo, saved from its info.
        /// </summary>
        static Entities.PackingImages PendingLineWithPhoto(Read Read, string BarCode, out Entities.Packing Row)
        {
            Row = ReadLine(Read, BarCode);
            Info Info = OpenInfo(Read, Row);
            Entities.PackingImages Photo = TakePhoto(Info);
            Run(() =>
            {
                // A quantity of 1 stays within the missing quantity, so the save is accepted
                // without the exceed setting.
                Info.Packing.PackingQtd = 1;
                Info.SaveCommand.Execute();
            });
            return Photo;
        }

        static System.Collections.Generic.List<Entities.Packing> Stored()
        {
            // Reads today's stored lines, both synced and unsynced, blocking on the async call.
            using (var Dal = new DAL.Packing())
                return Dal.GetPacking(DateTime.Today).GetAwaiter().GetResult();
        }

        static System.Collections.Generic.List<Entities.PackingImages> Images(Entities.Packing Row)
        {
            // Reads the stored images of a line by its ID, so checks see the store rather than the
            // page's list.
            using (var Dal = new DAL.Packing())
                return Dal.GetImages(Row.ID).GetAwaiter().GetResult();
        }
    }
}
