/*
 * Tests the first half of picking through the live app. It covers reading production-order bar
 * codes on the Load screen, searching and removing orders, starting picking with its per-product
 * totals, unknown products, the summary tab, importing lines from another picking, and the status
 * rules. OpenLoad logs in and reads bar codes, and Start adds the start-picking step. Details,
 * Stored and SetPicked read and write local rows through the picking DAL directly, so tests can
 * set quantities without the screens. Nothing is removed before loading, so several checks compare
 * against what is already stored rather than fixed counts.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Midavo.API.Fact.Client.Entities;
using PrilaTec.Classes;
using PrilaTec.ViewModels;
using PrilaTec.ViewModels.Picking;
using Xunit;
using static PrilaTec.Tests.AppFixture;
using DAL = PrilaTec.Classes.DAL.Picking;

namespace PrilaTec.Tests
{
    /// <summary>
    /// Picking, part 1: loading production orders, the picking screen, its summary and the import,
    /// run through the app as App joins them.
    /// </summary>
    [Collection("App")]
    public class PickingTests
    {
        /// <summary>
        /// IDs of the two pickings that the bar code OF20250001 loads.
        /// </summary>
        static readonly Guid Mesa = new Guid("30000000-0000-0000-0000-000000000001");
        static readonly Guid Cadeira = new Guid("30000000-0000-0000-0000-000000000002");

        readonly AppFixture _App;

        public PickingTests(AppFixture App)
        {
            _App = App;
        }

        /// <summary>
        /// Logs in, opens Picking from the menu and reads the bar codes given.
        /// </summary>
        Load OpenLoad(params string[] BarCodes)
        {
            _App.Login();
            Run(() => ViewModel<MainPageViewModel>().NavigateToCommand.Execute("Picking"));
            var Load = ViewModel<Load>();
            foreach (string BarCode in BarCodes)
                Run(() => Load.ReadBarCodeCommand.Execute(BarCode));
            return Load;
        }

        /// <summary>
        /// Loads the bar codes and starts picking.
        /// </summary>
        ViewModels.Picking.Picking Start(params string[] BarCodes)
        {
            var Load = OpenLoad(BarCodes);
            Run(() => Load.StartPickingCommand.Execute());
            return ViewModel<ViewModels.Picking.Picking>();
        }

        static List<Classes.Entities.PickingDetail> Details(Guid PickingID)
        {
            using (var Dal = new DAL())
                return Dal.GetDetails("PickingID = ?", PickingID).Result;
        }

        /// <summary>
        /// Single throws when the picking is not stored, so a missing row fails the test here.
        /// </summary>
        static Classes.Entities.Picking Stored(Guid PickingID)
        {
            using (var Dal = new DAL())
                return Dal.GetPicking().Result.Single(p => p.PickingID == PickingID);
        }

        /// <summary>
        /// Writes picked and lacking quantities straight to the stored line, bypassing the
        /// quantities screen. Lacking defaults to null, which clears any earlier value.
        /// </summary>
        static void SetPicked(Classes.Entities.PickingDetail Detail, decimal? Picked, decimal? Lacking = null)
        {
            Detail.PickingQtd = Picked;
            Detail.LackingQtd = Lacking;
            using (var Dal = new DAL())
                Dal.SaveDetail(Detail).Wait();
        }

        [Fact]
        public void LoadingABarCodeSavesAndListsItsPickingsOnceAndShowsEachStatus()
        {
            var Load = OpenLoad();
            var Ended = new List<(string BarCode, LoadItemStatus.StatusEnum Status, string Msg)>();
            // Load items leave LoadingItens when their processing ends, so the removal events
            // record each read's final status and message in order.
            Load.LoadingItens.CollectionChanged += (s, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Remove)
                    Ended.AddRange(e.OldItems.Cast<LoadItemStatus>().Select(i => (i.BarCode, i.Status, i.Msg)));
            };

            Run(() => Load.ReadBarCodeCommand.Execute("OF20250001"));
            // Counted after the first read, so the second read of the same code can be shown to
            // add no lines.
            int Saved = Details(Mesa).Count;
            Run(() => Load.ReadBarCodeCommand.Execute("OF20250001"));

            foreach (Guid ID in new[] { Mesa, Cadeira })
            {
                Assert.Single(Load.Data, p => p.PickingID == ID);
                Assert.NotNull(Stored(ID));
            }
            Assert.Equal(Saved, Details(Mesa).Count);
            Assert.True(Saved >= 3);
            Assert.Contains("Mesa de carvalho 160x90", Shown);

            Run(() => Load.ReadBarCodeCommand.Execute("XPTO"));
            Assert.Contains("Não foram encontrados pickings com o código XPTO", Shown);
            Tap("OK");

            // Both reads of OF20250001 report success even though the second adds nothing; the
            // unknown code reports an error.
            Assert.Equal(new[]
            {
                ("OF20250001", LoadItemStatus.StatusEnum.Success, "Processado com sucesso"),
                ("OF20250001", LoadItemStatus.StatusEnum.Success, "Processado com sucesso"),
                ("XPTO", LoadItemStatus.StatusEnum.Error, "Erro ao processar"),
            }, Ended);
        }

        [Fact]
        public void SearchingLinesLoadsTheTickedOnes()
        {
            var Load = OpenLoad();
            Run(() => Load.SearchPickingCommand.Execute());
            var Search = ViewModel<Dialogs.ViewModels.SearchPickingLines>();
            Search.FindParams.OriginSerie = "EC";
            Search.FindParams.OriginNumber = 9;
            Run(() => Search.LoadCommand.Execute());

            var Line = Assert.Single(Search.Data);
            Assert.Equal("OF20250002-1", Line.Value.BarCode);
            // The row is ticked by tapping its screen entry, whose index is captured from the text
            // that begins with its order label.
            FormsHost.Screen.Do("tap " + Regex.Match(Shown, @"\[(\d+)\] OF 2025/2 \|").Groups[1].Value);
            Assert.True(Line.Selected);
            // Selecting loads only the ticked lines and closes back to Load.
            Run(() => Search.SelectCommand.Execute());

            Assert.IsType<Views.Picking.Load>(Top);
            Assert.Contains(Load.Data, p => p.BarCode == "OF20250002-1");
        }

        [Fact]
        public async Task RemovingAnOrderAsksAndThenDropsItHere()
        {
            var Load = OpenLoad("OF20250002-1");
            var Row = Load.Data.Single(p => p.BarCode == "OF20250002-1");

            // The regex finds the image button on the line after the order's text and captures its
            // index. If it fails, Shown is printed as the message.
            var Remove = Regex.Match(Shown, @"OF 2025/2[^\n]*\n\s*\[(\d+)\] image button: \{f00d\}");
            Assert.True(Remove.Success, Shown);
            FormsHost.Screen.Do("tap " + Remove.Groups[1].Value);
            // Remover confirms, and the order leaves both the list and the local database.
            Tap("Remover");

            Assert.DoesNotContain(Load.Data, p => p.BarCode == "OF20250002-1");
            using (var Dal = new DAL())
                Assert.DoesNotContain(await Dal.GetPicking(), p => p.PickingID == Row.PickingID);
        }

        [Fact]
        public async Task StartListsWhatIsLeftToPickTotalledPerProduct()
        {
            var Picking = Start("OF20250001");

            Assert.IsType<Views.Picking.Picking>(Top);
            List<Classes.Entities.PickingDetail> All;
            using (var Dal = new DAL())
                All = await Dal.GetDetails();
            // There is one screen item per distinct product across all stored lines, each carrying
            // the sum of requested quantities. Lines of any other order still stored are totalled
            // in too.
            Assert.Equal(All.Select(d => d.Product).Distinct().Count(), Picking.Items.Count);
            Assert.All(Picking.Items, i => Assert.Equal(All.Where(d => d.Product == i.Product).Sum(d => d.RequestQtd), i.RequestQtd));
            Assert.Contains("PERNA-72\\A1", Shown);
        }

        [Fact]
        public void AnUnknownProductIsRefusedUnlessTheSettingAddsIt()
        {
            var Picking = Start("OF20250001");
            int Count = Picking.Items.Count;

            Run(() => Picking.ReadBarCodeCommand.Execute("5601000000055"));
            // Without the setting, the read only shows a message and adds nothing.
            Assert.Contains("Não foram encontradas linhas com o código de barras 5601000000055", Shown);
            Tap("OK");
            Assert.Equal(Count, Picking.Items.Count);

            SharedClass.Settings.Application.Picking.NonExistentProduct = true;
            try
            {
                Run(() => Picking.ReadBarCodeCommand.Execute("5601000000055"));
                Tap("Adicionar");
            }
            finally
            {
                SharedClass.Settings.Application.Picking.NonExistentProduct = false;
            }
            var Added = Picking.Items.Last();
            Assert.Equal(Count + 1, Picking.Items.Count);
            // The added item takes the bar code and description of the product found and is
            // flagged IsNew.
            Assert.Equal(("5601000000055", "Perna de faia 72cm", true), (Added.BarCode, Added.Description, Added.IsNew));
        }

        [Fact]
        public void TheSummaryTabListsThePickingsWithTheirDetails()
        {
            Start("OF20250001");

            // ItemsSummary has one row per picking, each listing that picking's stored details in
            // stored order.
            Tap("Resumo");

            var Picking = ViewModel<ViewModels.Picking.Picking>();
            foreach (Guid ID in new[] { Mesa, Cadeira })
            {
                var Row = Picking.ItemsSummary.Single(p => p.PickingID == ID);
                Assert.Equal(Details(ID).Select(d => d.DetailID), Row.Details.Select(d => d.DetailID));
            }
            Assert.Contains("Importar de Outro Picking", Shown);
        }

        [Fact]
        public void ImportAddsTheSearchedPickingAndRecomputesTheStatuses()
        {
            var Picking = Start("OF20250001");
            // Cadeira is fully picked so that the status recomputed after the import can be
            // checked as Ready.
            Details(Cadeira).ForEach(d => SetPicked(d, d.RequestQtd));
            int Before = Details(Mesa).Count;

            Run(() => Picking.ImportPickingCommand.Execute(Stored(Mesa)));
            var Search = ViewModel<Dialogs.ViewModels.SearchPicking>();
            Run(() => Search.LoadCommand.Execute("OF20250002"));
            Run(() => Search.SelectCommand.Execute(Search.Pickings.Single()));
            // The two prompts after selection are answered Sim and then Não. With these answers,
            // two lines are added to Mesa.
            Tap("Sim");
            Tap("Não");

            Assert.Equal(Before + 2, Details(Mesa).Count);
            Assert.Equal(PickingStatusEnum.Ready, Stored(Cadeira).Status);
            // Mesa has no picked quantities, so after the recompute it stays Pending.
            Assert.Equal(PickingStatusEnum.Pending, Stored(Mesa).Status);
            Assert.Equal(Details(Mesa).Count, Picking.ItemsSummary.Single(p => p.PickingID == Mesa).Details.Count());

            // Reloading the rows as stored, local IDs and all, keeps them.
            using (var Dal = new DAL())
                Dal.Reload(Stored(Mesa), Details(Mesa)).Wait();
            Assert.Equal(Before + 2, Details(Mesa).Count);
            Assert.Equal(PickingStatusEnum.Pending, Stored(Mesa).Status);
        }

        /// <summary>
        /// Maps columns of _PickingStatus by name; only the totals are read.
        /// </summary>
        class StatusRow
        {
            public int TotalRows { get; set; }
            public int TotalFinished { get; set; }
            public int TotalLacking { get; set; }
            public int TotalPartial { get; set; }
            public int TotalPending { get; set; }
        }

        [Fact]
        public async Task StatusesAndTheirTotalsFollowTheQuantities()
        {
            // Removing and reloading Cadeira resets its three lines to unpicked.
            using (var Dal = new DAL())
                await Dal.Remove(Cadeira);
            OpenLoad("OF20250001");
            var Lines = Details(Cadeira);
            // _PickingStatus is keyed by this local integer ID, not by the GUID.
            int Local = Stored(Cadeira).ID;

            void Check(PickingStatusEnum Status, int Finished, int Lacking, int Partial, int Pending)
            {
                // Statuses are only recomputed on request, so each check refreshes them before
                // reading.
                using (var Dal = new DAL())
                    Dal.RefreshPickingStatus().Wait();
                Assert.Equal(Status, Stored(Cadeira).Status);
                var Row = Database.Instance.GetAwaiter().GetResult().Connection.QueryAsync<StatusRow>("SELECT * FROM _PickingStatus WHERE IDPicking = ?", Local).Result.Single();
                Assert.Equal((3, Finished, Lacking, Partial, Pending), (Row.TotalRows, Row.TotalFinished, Row.TotalLacking, Row.TotalPartial, Row.TotalPending));
            }

            Check(PickingStatusEnum.Pending, 0, 0, 0, 3);
            SetPicked(Lines[0], 1);
            SetPicked(Lines[1], 0, 2);
            // One line has 1 picked, one has 0 picked with 2 lacking, and one is untouched. That
            // gives totals of 0 finished, 1 lacking, 1 partial and 1 pending, and an overall
            // status of Partial.
            Check(PickingStatusEnum.Partial, 0, 1, 1, 1);
            Lines.ForEach(d => SetPicked(d, d.RequestQtd));
            // With every line at its requested quantity, all three count as finished and the
            // status is Ready.
            Check(PickingStatusEnum.Ready, 3, 0, 0, 0);
        }
    }
}
