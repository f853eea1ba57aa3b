/*
 * Drives the material request screens end to end through the in-process app host. Each fact calls
 * Open, which clears the stored lines, logs in and opens the list; the fact then acts through
 * view-model commands or numbered host commands and checks both the on-screen list and the local
 * MaterialRequest table. The sync fact also calls the server API again to compare the document
 * lines it returns with the ones stored locally. The App collection makes these facts share one
 * fixture and keeps them from running in parallel with others that use the same database.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FormsHost;
using PrilaTec.Classes;
using PrilaTec.ViewModels;
using PrilaTec.ViewModels.MaterialRequest;
using Xunit;
using static PrilaTec.Tests.AppFixture;
using Row = PrilaTec.Classes.Entities.MaterialRequest;

namespace PrilaTec.Tests
{
    /// <summary>
    /// Material requests ("Levantamento"): scan, quantity, removal and sync, run through the app as
    /// App joins them.
    /// </summary>
    [Collection("App")]
    public class MaterialRequestTests
    {
        /// <summary>
        /// From the assertions below, the 5L barcode maps to product VERNIZ-5L with VERNIZ-1L as
        /// its entry product, and the 1L line ends a sync with no entry document line.
        /// </summary>
        const string Varnish5L = "5601000000086";
        const string Varnish1L = "5601000000093";

        readonly AppFixture _App;

        public MaterialRequestTests(AppFixture App)
        {
            _App = App;
        }

        /// <summary>
        /// Clears the lines left unsent, logs in and opens the list from the menu.
        /// </summary>
        Main Open()
        {
            // Every row GetData returns is removed, waiting on each removal, so each fact starts
            // from an empty list whatever earlier facts left behind.
            using (var Dal = new Classes.DAL.MaterialRequest())
            {
                foreach (Row Left in Dal.GetData().Result)
                    Dal.Remove(Left.InternalID).Wait();
            }
            _App.Login();
            Run(() => ViewModel<MainPageViewModel>().NavigateToCommand.Execute("MaterialRequest"));
            return ViewModel<Main>();
        }

        /// <summary>
        /// The lines stored locally with the given sync state.
        /// </summary>
        static List<Row> Stored(bool Sync = false)
        {
            // Blocks on the async database because these facts are synchronous. The ? placeholder
            // takes Sync as a parameter, so by default only unsent lines are returned.
            return Database.Instance.GetAwaiter().GetResult().Connection.QueryAsync<Row>("SELECT * FROM MaterialRequest WHERE Sync = ?", Sync).Result;
        }

        /// <summary>
        /// A host command on the page shown, numbered as the user sees it.
        /// </summary>
        static void Do(string Command)
        {
            _ = Shown;
            Screen.Do(Command);
        }

        [Fact]
        public void ScanListsANewProductAddsAUnitToAListedOneAndRefusesAnUnknownBarcode()
        {
            var Main = Open();

            // "type 1" enters the barcode into the field numbered 1 on the page.
            Do("type 1 " + Varnish5L);
            Row Line = Assert.Single(Main.Items);
            Assert.Equal("VERNIZ-5L", Line.ProductCode);
            Assert.Equal("VERNIZ-1L", Line.EntryProductCode);
            // A single scanned unit gives an entry total of 5.
            Assert.Equal(5m, Line.QuantityEntryTotal);
            // The new line is already stored as unsent with the same InternalID, so scanning saves
            // at once.
            Assert.Equal(Line.InternalID, Assert.Single(Stored()).InternalID);

            // Camera scanning is switched on only around "tap 2" and the second scan, so other
            // facts see the setting off.
            SharedClass.Settings.Application.UserCameraToScan = true;
            Do("tap 2");
            Do("type 1 " + Varnish5L);
            SharedClass.Settings.Application.UserCameraToScan = false;
            // Scanning a product already on the list asks for confirmation. Answering Sim raises
            // the existing line to 2, both on screen and in the store, instead of adding a second
            // line.
            Assert.Contains("já existe na lista", Shown);
            Tap("Sim");
            Assert.Equal(2m, Assert.Single(Main.Items).Quantity);
            Assert.Equal(2m, Assert.Single(Stored()).Quantity);

            // An all-zero barcode matches no product: a message is shown and the list keeps its
            // single line.
            Run(() => Main.ReadBarCodeCommand.Execute("0000000000000"));
            Assert.Contains("Não foram encontrados artigos", Shown);
            Tap("OK");
            Assert.Single(Main.Items);
        }

        [Fact]
        public void QuantityIsSavedAndGoesBackToTheList()
        {
            var Main = Open();
            Run(() => Main.ReadBarCodeCommand.Execute(Varnish5L));

            // Editing opens the Quantity page, whose text shows the entry product code with A1 and
            // the product description.
            Run(() => Main.EditItemCommand.Execute(Main.Items.Single()));
            var Quantity = ViewModel<Quantity>();
            Assert.Contains("VERNIZ-1L\\A1", Shown);
            Assert.Contains("Verniz incolor 1L", Shown);
            Run(() =>
            {
                // The quantity is set and saved in one Run, so the save sees the new value of 4.
                Quantity.MaterialRequest.Quantity = 4m;
                Quantity.SaveCommand.Execute();
            });

            // After saving, the app is back on the list page, and the list and store both hold 4.
            Assert.IsType<Views.MaterialRequest.Main>(Top);
            Assert.Equal(4m, Assert.Single(Main.Items).Quantity);
            Assert.Equal(4m, Assert.Single(Stored()).Quantity);
        }

        [Fact]
        public void RemoveDeletesTheLine()
        {
            var Main = Open();
            Run(() => Main.ReadBarCodeCommand.Execute(Varnish5L));

            Run(() => Main.RemoveCommand.Execute(Main.Items.Single()));
            // Removal asks for confirmation first; Sim deletes the line from the list and from the
            // store.
            Tap("Sim");

            Assert.Empty(Main.Items);
            Assert.Empty(Stored());
        }

        [Fact]
        public async Task SyncRefusedKeepsTheLinesElseStoresTheDocumentLinesOfEachOrigin()
        {
            var Settings = SharedClass.Settings.Application.MaterialRequest;
            // The output series XX makes the first sync fail with a message. The lines must then
            // stay both on the list and stored as unsent.
            Settings.SerieOutput = "XX";
            Settings.SubjectOutput = "INT";
            Settings.SerieEntry = "EI";
            Settings.SubjectEntry = "INT";
            var Main = Open();
            Run(() => Main.ReadBarCodeCommand.Execute(Varnish5L));
            Run(() => Main.ReadBarCodeCommand.Execute(Varnish1L));

            Run(() => Main.SyncCommand.Execute());
            Tap("Sim");
            Assert.Contains("A série 'XX' não existe", Shown);
            Tap("OK");
            Assert.Equal(2, Main.Items.Count);
            Assert.Equal(2, Stored().Count);

            Settings.SerieOutput = "SI";
            // The lines are copied before the second sync because a successful sync empties Items.
            var Sent = Main.Items.ToList();
            Run(() => Main.SyncCommand.Execute());
            Tap("Sim");

            Assert.Empty(Main.Items);
            Assert.Empty(Stored());
            // The same requests are sent again, with each line's InternalID as OriginID and in
            // reverse order, so matching below relies on OriginID rather than position. Each
            // stored synced line must carry the output and entry document lines the server
            // returns.
            var Again = (await SharedClass.APIService.ProductionMaterialRequest.Create(SharedClass.Session.Company.Code,
                Sent.Select(r => new Midavo.API.Fact.Client.Entities.MaterialRequest { OriginID = r.InternalID, OutputProduct = r.ProductID }).Reverse().ToList())).Return;
            foreach (Row Line in Sent)
            {
                Row Synced = Stored(true).Single(r => r.InternalID == Line.InternalID);
                var Server = Again.Single(a => a.OriginID == Line.InternalID);
                Assert.Equal(Server.OutputDocumentLine, Synced.OutputDocumentLine);
                Assert.Equal(Server.EntryDocumentLine, Synced.EntryDocumentLine);
            }
            // The 1L line is expected to have no entry document line.
            Assert.Null(Sent.Single(r => r.ProductBarCode == Varnish1L).EntryDocumentLine);
        }
    }
}
