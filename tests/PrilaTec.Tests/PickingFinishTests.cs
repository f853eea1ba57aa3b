/*
 * Drives the second half of picking end to end through the running app. Each test logs in, loads
 * an order by bar code and starts picking, then works the quantities, parent-order, substitute,
 * history and finish screens through their view-model commands. Results are checked in the local
 * rows through the picking DAL and on the server through SharedClass.APIService. Start deletes the
 * given local pickings first, so every test loads them again, and OpenQuantities builds on Start
 * for the first picking. Settings switched on mid-test live on the static SharedClass and are
 * always switched back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Midavo.API.Fact.Client.Entities;
using PrilaTec.Classes.Entities;
using PrilaTec.ViewModels;
using PrilaTec.ViewModels.Picking;
using PrilaTec.Views.Picking.ViewModels;
using Xunit;
using static PrilaTec.Tests.AppFixture;
using DAL = PrilaTec.Classes.DAL.Picking;

namespace PrilaTec.Tests
{
    /// <summary>
    /// Picking, part 2: quantities, parent orders, substitutes, history and finishing, run through
    /// the app as App joins them, on order OF20250003, which no other test uses.
    /// </summary>
    [Collection("App")]
    public class PickingFinishTests
    {
        /// <summary>
        /// Fixed IDs of seeded records: the two pickings of the order and the products on their
        /// lines, matched against PickingID and Product in the stored rows.
        /// </summary>
        static readonly Guid First = new Guid("30000000-0000-0000-0000-000000000004");
        static readonly Guid Second = new Guid("30000000-0000-0000-0000-000000000005");
        static readonly Guid Assento = new Guid("10000000-0000-0000-0000-000000000007");
        static readonly Guid Tampo = new Guid("10000000-0000-0000-0000-000000000003");
        static readonly Guid Verniz = new Guid("10000000-0000-0000-0000-000000000009");
        static readonly Guid Parafusos = new Guid("10000000-0000-0000-0000-000000000006");

        readonly AppFixture _App;

        public PickingFinishTests(AppFixture App)
        {
            _App = App;
        }

        /// <summary>
        /// Logs in, loads the order line BarCode afresh (its picking removed here first) and starts
        /// picking.
        /// </summary>
        ViewModels.Picking.Picking Start(string BarCode, params Guid[] Pickings)
        {
            // Deleting the stored rows first makes the bar code read below fetch the picking
            // again, so quantities saved by an earlier test in the shared database do not carry
            // over.
            using (var Dal = new DAL())
                foreach (Guid ID in Pickings)
                    Dal.Remove(ID).Wait();
            _App.Login();
            // Each command runs through Run, and the next screen's view model is then fetched by
            // type, so every step relies on the previous one having navigated.
            Run(() => ViewModel<MainPageViewModel>().NavigateToCommand.Execute("Picking"));
            var Load = ViewModel<Load>();
            Run(() => Load.ReadBarCodeCommand.Execute(BarCode));
            Run(() => Load.StartPickingCommand.Execute());
            return ViewModel<ViewModels.Picking.Picking>();
        }

        /// <summary>
        /// The quantities of Product on the lines of the first picking, opened from its summary row.
        /// </summary>
        PickingQuantitiesViewModel OpenQuantities(Guid Product)
        {
            // Only First is removed before this bar code is read. The row for Product is then
            // taken from the stored details, and Single throws unless exactly one line of the
            // picking has that product.
            var Picking = Start("2000000000022", First);
            Run(() => Picking.DefineQuantitiesCommand.Execute(Details(First).Single(d => d.Product == Product)));
            return ViewModel<PickingQuantitiesViewModel>();
        }

        /// <summary>
        /// Reads the stored lines of one picking with a parameterised filter, blocking on Result,
        /// so assertions see what the screens actually wrote.
        /// </summary>
        static List<PickingDetail> Details(Guid PickingID)
        {
            using (var Dal = new DAL())
                return Dal.GetDetails("PickingID = ?", PickingID).Result;
        }

        /// <summary>
        /// The open SQLite connection, used here to read total_changes() and to install a temporary
        /// trigger that makes inserts fail.
        /// </summary>
        static SQLite.SQLiteAsyncConnection Db => Classes.Database.Instance.GetAwaiter().GetResult().Connection;

        /// <summary>
        /// SingleOrDefault yields null once the picking has been removed locally, which the finish
        /// test asserts.
        /// </summary>
        static Classes.Entities.Picking Stored(Guid PickingID)
        {
            using (var Dal = new DAL())
                return Dal.GetPicking().Result.SingleOrDefault(p => p.PickingID == PickingID);
        }

        [Fact]
        public async Task QuantitiesAddedRemovedAndTotalledAreSavedWithTheStatusAndShownOnThePickingScreen()
        {
            var Quantities = OpenQuantities(Assento);
            var Line = Assert.Single(Quantities.Items);

            // Two adds and one remove leave 1. TotalQtdCommand then sets the line to its requested
            // quantity, which the saved row shows as 2.
            Run(() => Quantities.AddQtdCommand.Execute(Line));
            Run(() => Quantities.AddQtdCommand.Execute(Line));
            Run(() => Quantities.RemoveQtdCommand.Execute(Line));
            Assert.Equal(1m, Line.PickingQtd);
            Run(() => Quantities.TotalQtdCommand.Execute(Line));
            Run(() => Quantities.CloseCommand.Execute());

            var Picking = ViewModel<ViewModels.Picking.Picking>();
            Assert.Equal(2m, Details(First).Single(d => d.Product == Assento).PickingQtd);
            // With this line complete but Tampo still unpicked, the stored picking is Partial.
            Assert.Equal(PickingStatusEnum.Partial, Stored(First).Status);
            // The picking screen shows per-product sums over every stored line, so it is compared
            // with the sum across all pickings, not just First.
            using (var Dal = new DAL())
                Assert.Equal((await Dal.GetDetails()).Where(d => d.Product == Assento).Sum(d => d.PickingQtd), Picking.Items.Single(i => i.Product == Assento).PickingQtd);

            Run(() => Picking.DefineQuantitiesCommand.Execute(Details(First).Single(d => d.Product == Tampo)));
            Quantities = ViewModel<PickingQuantitiesViewModel>();
            Run(() => Quantities.TotalQtdCommand.Execute(Quantities.Items.Single()));
            Run(() => Quantities.CloseCommand.Execute());
            // Once Tampo is totalled as well, the status becomes Ready, so no other line of First
            // is left unpicked.
            Assert.Equal(PickingStatusEnum.Ready, Stored(First).Status);
        }

        [Fact]
        public void AQuantityPastTheRequestedOneIsRefusedUnlessTheSettingAllowsIt()
        {
            var Quantities = OpenQuantities(Tampo);
            var Line = Quantities.Items.Single();

            // Totalling sets Tampo to its requested 1, so any further add goes past it: it is
            // refused with a message and the value stays 1.
            Run(() => Quantities.TotalQtdCommand.Execute(Line));
            Run(() => Quantities.AddQtdCommand.Execute(Line));
            Assert.Contains("A quantidade não deve exceder", Shown);
            Tap("OK");
            Assert.Equal(1m, Line.PickingQtd);

            // Setting the property directly skips the add check. Closing validates again and
            // refuses, and the stored quantity stays null, so nothing was written.
            Line.PickingQtd = 3;
            Run(() => Quantities.CloseCommand.Execute());
            Assert.Contains("a quantidade não deve exceder", Shown);
            Tap("OK");
            Assert.Null(Details(First).Single(d => d.Product == Tampo).PickingQtd);

            // The setting is static and shared with other tests, so it is reset in finally even if
            // a command throws.
            SharedClass.Settings.Application.Picking.ExceedingQuanty = true;
            try
            {
                Run(() => Quantities.AddQtdCommand.Execute(Line));
                Run(() => Quantities.CloseCommand.Execute());
            }
            finally
            {
                SharedClass.Settings.Application.Picking.ExceedingQuanty = false;
            }
            Assert.IsType<Views.Picking.Picking>(Top);
            // 3 from the direct set plus one allowed add gives 4, and this time closing both saves
            // and returns to the picking screen.
            Assert.Equal(4m, Details(First).Single(d => d.Product == Tampo).PickingQtd);
        }

        [Fact]
        public void MarkingALineMissingTakesWhatIsLeftAsLackingAndSavesIt()
        {
            var Quantities = OpenQuantities(Assento);
            var Line = Quantities.Items.Single();
            Run(() => Quantities.AddQtdCommand.Execute(Line));

            // The switch has no command on the view model, so its screen index is taken from Shown
            // and tapped. With 1 of 2 picked, the lacking quantity is 2 − 1 = 1, and it is saved
            // at once.
            FormsHost.Screen.Do("tap " + Regex.Match(Shown, @"\[(\d+)\] switch: off").Groups[1].Value);
            Assert.Equal(1m, Line.LackingQtd);
            Assert.Equal(PickingDetail.StatusEnum.Lacking, Line.Status);
            Assert.Equal(1m, Details(First).Single(d => d.Product == Assento).LackingQtd);

            // Opened again, the switch shows the line lacking and nothing is saved for it.
            Run(() => Quantities.CloseCommand.Execute());
            // total_changes() counts rows changed on this connection, so an equal count after
            // reopening shows that opening the screen writes nothing.
            int Writes = Db.ExecuteScalarAsync<int>("SELECT total_changes()").Result;
            Run(() => ViewModel<ViewModels.Picking.Picking>().DefineQuantitiesCommand.Execute(Details(First).Single(d => d.Product == Assento)));
            Assert.Contains("switch: on", Shown);
            Assert.Equal(Writes, Db.ExecuteScalarAsync<int>("SELECT total_changes()").Result);
            Quantities = ViewModel<PickingQuantitiesViewModel>();
            Line = Quantities.Items.Single();

            // Tapping the switch again clears LackingQtd.
            FormsHost.Screen.Do("tap " + Regex.Match(Shown, @"\[(\d+)\] switch: on").Groups[1].Value);
            Assert.Null(Line.LackingQtd);
            Run(() => Quantities.CloseCommand.Execute());
        }

        [Fact]
        public void TheProductIsAddedToAnotherParentOrderThatMissesIt()
        {
            var Picking = Start("OF20250003", First, Second);
            // Reading a product bar code opens its quantity lines. The first picking already has
            // that product, so it is left out of the parent list below.
            Run(() => Picking.ReadBarCodeCommand.Execute("5601000000031"));
            var Quantities = ViewModel<PickingQuantitiesViewModel>();
            Assert.Contains(Quantities.Items, d => d.PickingID == First);

            Run(() => Quantities.SelectParentCommand.Execute());
            var Parents = ViewModel<QuantitiesAddParent>();
            Assert.DoesNotContain(Parents.Items, p => p.PickingID == First);
            Parents.Items.Single(p => p.PickingID == Second).Selected = true;
            // A failed write is shown and the screen stays.
            Db.ExecuteAsync("CREATE TEMP TRIGGER Full BEFORE INSERT ON PickingDetails BEGIN SELECT RAISE(FAIL, 'disco cheio'); END").Wait();
            try { Run(() => Parents.SaveCommand.Execute()); }
            finally { Db.ExecuteAsync("DROP TRIGGER Full").Wait(); }
            Assert.Contains("disco cheio", Shown);
            Tap("OK");
            Assert.Same(Parents, ViewModel<QuantitiesAddParent>());
            // Saved again without the trigger, the insert succeeds and control returns to the same
            // quantities screen.
            Run(() => Parents.SaveCommand.Execute());

            Assert.Same(Quantities, ViewModel<PickingQuantitiesViewModel>());
            // The new line is appended last. It belongs to the second picking, carries Tampo, is
            // marked Manual and is stored under the same DetailID.
            var Added = Quantities.Items.Last();
            Assert.Equal((Second, Tampo, true), (Added.PickingID, Added.Product, Added.Manual));
            Assert.Contains(Details(Second), d => d.DetailID == Added.DetailID && d.Manual);
            Run(() => Quantities.CloseCommand.Execute());
        }

        [Fact]
        public void ALineRelatedToANewProductIsSavedWithGravar()
        {
            var Picking = Start("OF20250003", First, Second);
            SharedClass.Settings.Application.Picking.NonExistentProduct = true;
            try
            {
                // With NonExistentProduct on, an unknown bar code is offered for adding. The
                // setting is only needed while the bar code is read and confirmed.
                Run(() => Picking.ReadBarCodeCommand.Execute("5601000000055"));
                Tap("Adicionar");
            }
            finally
            {
                SharedClass.Settings.Application.Picking.NonExistentProduct = false;
            }
            var Quantities = ViewModel<PickingQuantitiesViewModel>();
            // Gravar is absent before a parent is chosen. It appears once the new line has a
            // parent and a quantity.
            Assert.DoesNotContain("button: Gravar", Shown);

            Run(() => Quantities.SelectParentCommand.Execute());
            var Parents = ViewModel<QuantitiesAddParent>();
            Parents.Items.Single(p => p.PickingID == Second).Selected = true;
            Run(() => Parents.SaveCommand.Execute());
            Run(() => Quantities.AddQtdCommand.Execute(Quantities.Items.Single()));
            // Gravar saves and closes back to the same picking view model. The stored manual line
            // on the second picking holds the one unit added.
            Tap("Gravar");

            Assert.Same(Picking, ViewModel<ViewModels.Picking.Picking>());
            Assert.Equal(1m, Details(Second).Single(d => d.Manual && d.BarCode == "5601000000055").PickingQtd);
        }

        [Fact]
        public async Task SubstitutesAreListedAddedFromTheProductSearchAndReplaceTheLine()
        {
            var Quantities = OpenQuantities(Tampo);
            var Line = Quantities.Items.Single();

            Run(() => Quantities.SubstitutesCommand.Execute(Line));
            var Substitutes = ViewModel<ViewModels.Picking.Substitutes>();
            // Items is null, not empty, while the product has no substitutes.
            Assert.Null(Substitutes.Items);

            // Opens the product search from the substitutes screen and selects the single match
            // for the terms. It is called twice so the second call hits the duplicate check.
            void AddVerniz()
            {
                Run(() => Substitutes.AddNewCommand.Execute());
                var Search = ViewModel<Dialogs.ViewModels.SearchProducts>();
                Search.FindParams.Terms = "verniz 1L";
                Run(() => Search.LoadCommand.Execute());
                Run(() => Search.SelectCommand.Execute(Search.Itens.Single()));
            }

            AddVerniz();
            // Confirming adds the substitute to the list and on the server, which the API call
            // below reads back for PRT.
            Tap("Sim");
            Assert.Equal(Verniz, Assert.Single(Substitutes.Items).ID);
            Assert.Equal(Verniz, (await SharedClass.APIService.Products.Substitutes("PRT", Tampo)).Return.Single().ID);
            AddVerniz();
            Assert.Contains("já existe na lista", Shown);
            Tap("OK");

            // Substituting keeps the same line object and DetailID but rewrites its product and
            // description and flags it as substituted.
            Run(() => Substitutes.SubstituteCommand.Execute(Substitutes.Items.Single()));
            Tap("Substituir");

            Assert.Same(Quantities, ViewModel<PickingQuantitiesViewModel>());
            Assert.Contains(Line, Quantities.Items);
            var Saved = Details(First).Single(d => d.DetailID == Line.DetailID);
            Assert.Equal((Verniz, "Verniz incolor 1L", true), (Saved.Product, Saved.Description, Saved.IsSubstituted));
            Run(() => Quantities.CloseCommand.Execute());
        }

        [Fact]
        public async Task HistoryListsTheReadingsOfALine()
        {
            var Picking = Start("OF20250003-2", Second);
            var Line = Details(Second).Single(d => d.Product == Parafusos);
            // A reading of 7 units is posted to the server for this line and this device, so
            // History has an entry to list. It is expected under user code admin.
            Assert.True((await SharedClass.APIService.ProductionPicking.Save("PRT", new List<ProductionPicking>
            {
                new ProductionPicking
                {
                    Picking = new Midavo.API.Fact.Client.Entities.Picking { ID = Second, Volumes = 1, Device = SharedClass.DeviceID },
                    Details = new List<ProductionPickingDetail> { new ProductionPickingDetail { ID = Line.DetailID, Picking = 7, Product = new Product { ID = Parafusos } } }
                }
            })).Return);

            Run(() => Picking.DefineQuantitiesCommand.Execute(Line));
            var Quantities = ViewModel<PickingQuantitiesViewModel>();
            Run(() => Quantities.HistoryCommand.Execute(Quantities.Items.Single()));

            var History = ViewModel<ViewModels.Picking.History>();
            // The title is "Histórico - " followed by the product's description.
            Assert.Equal("Histórico - Parafusos 6x40 (caixa de 100)", History.Title);
            Assert.Contains(History.Items, h => h.QuantityRead == 7 && h.UserCode == "admin" && h.Device == SharedClass.DeviceID);
        }

        [Fact]
        public async Task FinishingSyncsPrintsTheMaterialListRemovesTheLocalRowsAndGoesBackToTheOrders()
        {
            var Picking = Start("OF20250003-2", Second);
            // Every line is set to fully picked so the finish has complete quantities to send and
            // to print.
            foreach (var Line in Details(Second))
            {
                Line.PickingQtd = Line.RequestQtd;
                using (var Dal = new DAL())
                    await Dal.SaveDetail(Line);
            }
            // Taken before finishing, because the local rows are deleted afterwards and the
            // printed rows are checked against this copy.
            var Picked = Details(Second);
            // Only print files written from this moment on count as output of this finish.
            DateTime Before = DateTime.Now;

            Run(() => Picking.FinishCommand.Execute());
            var Finish = ViewModel<Finish>();
            // Only the second picking is ticked for sync, so any other picking listed stays local.
            foreach (var Row in Finish.Items)
                Row.Sync = Row.PickingID == Second;
            var Chosen = Finish.Items.Single(p => p.PickingID == Second);
            (Chosen.Volumes, Chosen.Status) = (2, PickingStatusEnum.Ready);
            Run(() => Finish.SyncCommand.Execute());
            Tap("OK");

            Assert.IsType<Views.Picking.Load>(Top);
            Assert.Null(Stored(Second));
            Assert.Empty(Details(Second));
            var Sent = (await SharedClass.APIService.ProductionPicking.Search("PRT", "OF20250003-2")).Return.Single();
            Assert.Equal((2, PickingStatusEnum.Ready), (Sent.Picking.Volumes, Sent.Picking.Status));
            // Exactly one HTML file written since Before must exist in the print folder; Single
            // fails on none or several.
            string Printed = File.ReadAllText(new DirectoryInfo(FormsHost.PrintService.Folder).GetFiles("*.html").Where(f => f.LastWriteTime >= Before).Single().FullName);
            // Each picked line must appear as one table row with code, description and both
            // quantities formatted n2.
            Assert.All(Picked, d => Assert.Contains($"<td>{d.Code}</td><td>{d.Description}</td><td>{d.RequestQtd:n2}</td><td>{d.PickingQtd:n2}</td>", Printed));
        }

        [Fact]
        public async Task ASaveTheServerRefusesKeepsTheLocalRows()
        {
            var Picking = Start("OF20250003-2", Second);
            int Local = Details(Second).Count;
            // This device's session is cleared and the order fetched under the device OUTRO, so
            // the server sees the order in use on another terminal and refuses the save.
            Assert.True((await SharedClass.APIService.ProductionPicking.ClearSession("PRT", SharedClass.DeviceID, Second)).Return);
            await SharedClass.APIService.ProductionPicking.Get("PRT", "OUTRO", "OF20250003-2");
            try
            {
                Run(() => Picking.FinishCommand.Execute());
                var Finish = ViewModel<Finish>();
                foreach (var Row in Finish.Items)
                    Row.Sync = Row.PickingID == Second;
                Run(() => Finish.SyncCommand.Execute());
                Tap("OK");

                // The server's refusal is shown, the finish screen stays on top, and the picking
                // and all its local lines are kept.
                Assert.Contains("está em uso no terminal OUTRO", Shown);
                Tap("OK");
                Assert.IsType<Views.Picking.PickingFinish>(Top);
                Assert.NotNull(Stored(Second));
                Assert.Equal(Local, Details(Second).Count);
            }
            finally
            {
                // Releasing the OUTRO session lets later tests fetch the order again.
                await SharedClass.APIService.ProductionPicking.ClearSession("PRT", "OUTRO", Second);
            }
        }
    }
}
