using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Midavo.API.Fact.Client;
using Midavo.API.Fact.Client.Calls;
using Midavo.API.Fact.Client.Entities;
using Xunit;
using static Midavo.API.Fact.Client.Exceptions.ApiException;

namespace PrilaTec.Tests
{
    /// <summary>
    /// The Fact API stand-in (stubs/FactApi) started in-process on a free loopback port, once for
    /// the test class.
    /// </summary>
    public sealed class FactApiServer : IAsyncLifetime
    {
        private WebApplication _App;

        public string Url { get; private set; }

        public async Task InitializeAsync()
        {
            _App = FactApi.Server.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await _App.StartAsync();
            Url = _App.Urls.First();
        }

        public async Task DisposeAsync() => await _App.DisposeAsync();

        /// <summary>
        /// A client with a session of the seeded user.
        /// </summary>
        public async Task<Client> Login(string User = "admin", string Password = "admin")
        {
            Client Client = new Client(Url, 10);
            Assert.True((await Client.Login.Do(User, Password)).Return);
            return Client;
        }
    }

    /// <summary>
    /// The client's call groups against the server stand-in, one round trip each, and how the
    /// client reports what the server refuses.
    /// </summary>
    public class FactApiTests : IClassFixture<FactApiServer>
    {
        private const string PRT = "PRT";
        private static readonly Guid Leg = new Guid("10000000-0000-0000-0000-000000000004");
        private static readonly Guid Top = new Guid("10000000-0000-0000-0000-000000000003");
        private readonly FactApiServer _Server;

        public FactApiTests(FactApiServer Server)
        {
            _Server = Server;
        }

        private static ErrorType TypeOf<T>(Result<T> Result) => Result.Errors.Single().Type;

        [Fact]
        public async Task VersionLoginCompaniesAndUser()
        {
            Client Client = new Client(_Server.Url, 10);

            Assert.True((await Client.IsConnected()).Return);
            Assert.True(Client.Version >= new Version(1, 2209, 1, 0));
            Assert.True((await Client.Login.Do("admin", "admin")).Return);
            IList<Company> Companies = (await Client.Companies.All()).Return;
            Assert.Equal(new[] { "PRT", "PRT24" }, Companies.Select(c => c.Code));
            Assert.Equal("509000001", Companies[0].VAT);
            Assert.Equal("Administrador", (await Client.Users.Get(PRT, "admin")).Return.Name);
        }

        [Fact]
        public async Task RefusalsComeBackAsErrors()
        {
            Client Client = new Client(_Server.Url, 10);
            Result<bool> Login = await Client.Login.Do("admin", "wrong");
            Assert.False(Login.Return);
            Assert.Equal(ErrorType.ValidationException, TypeOf(Login));
            Assert.Equal(ErrorType.Session, TypeOf(await Client.Companies.All()));

            Client = await _Server.Login();
            Assert.Equal(ErrorType.DataWarning, TypeOf(await Client.Products.Find(PRT, new ProductFind { BarCode = "0000" })));
            Assert.Equal(ErrorType.NotFound, TypeOf(await Client.ProductionPicking.Search(PRT, "0000")));
            Assert.Equal(ErrorType.NotFound, TypeOf(await Client.ProductionPacking.Get(PRT, "0000")));
            Client.Auth.SetExpired();
            Assert.Equal(ErrorType.Session, TypeOf(await Client.Products.Find(PRT, new ProductFind { BarCode = "5601000000017" })));

            Client = await _Server.Login("operador", "1234");
            Assert.Equal(ErrorType.Logout, TypeOf(await Client.Subjects.Find("PRT24", null)));
        }

        [Fact]
        public async Task ProductsFindAndSubstitutes()
        {
            Client Client = await _Server.Login();

            Assert.Equal("PARAF-6X40", (await Client.Products.Find(PRT, new ProductFind { BarCode = "5601000000068" })).Return.Single().Code);
            Assert.Equal(Leg, (await Client.Products.Find(PRT, new ProductFind { Terms = "perna carvalho" })).Return.Single().ID);
            Assert.Equal("MESA-CARV", (await Client.Products.Find(PRT, new ProductFind { ID = new Guid("10000000-0000-0000-0000-000000000001") })).Return.Single().Code);
            Assert.Single((await Client.Products.Find(PRT, new ProductFind { Code = "cola-1kg" })).Return);
            Assert.Equal(ErrorType.DataWarning, TypeOf(await Client.Products.Find(PRT, new ProductFind { Code = "COLA-1KG", OnlyActive = true })));

            Assert.Equal("PERNA-72-F", (await Client.Products.Substitutes(PRT, Leg)).Return.Single().Code);
            Assert.Equal(ErrorType.ArgumentNotFound, TypeOf(await Client.Products.Substitutes(PRT, Top)));
            Assert.True((await Client.Products.SubstitutesAdd(PRT, Top, Leg)).Return);
            Assert.Equal(Leg, (await Client.Products.Substitutes(PRT, Top)).Return.Single().ID);
        }

        [Fact]
        public async Task ProductsRequestsSaveGetRemove()
        {
            Client Client = await _Server.Login();

            var Saved = (await Client.ProductsRequests.Save(PRT, "dev1", Leg, 3m)).Return;
            Assert.Equal(("5601000000048", 3m), (Saved.ProductBarcode, Saved.RequestQtd));
            Assert.Contains((await Client.ProductsRequests.Get(PRT, "admin", false, null)).Return, r => r.ID == Saved.ID);
            Assert.True((await Client.ProductsRequests.Remove(PRT, Saved.ID)).Return);
            Assert.DoesNotContain((await Client.ProductsRequests.Get(PRT, "admin", false, null)).Return, r => r.ID == Saved.ID);
            Assert.Equal(ErrorType.NotFound, TypeOf(await Client.ProductsRequests.Remove(PRT, Saved.ID)));

            var Finished = (await Client.ProductsRequests.Get(PRT, "admin", true, DateTime.Now.Date.AddDays(-7))).Return;
            Assert.Equal("COLA-1KG/A1", Finished.Single().ProductFullCode);
        }

        [Fact]
        public async Task SubjectsFindAndSeriesList()
        {
            Client Client = await _Server.Login();

            Assert.Equal(3, (await Client.Subjects.Find(PRT, null)).Return.Count);
            Assert.Equal("F001", (await Client.Subjects.Find(PRT, new SubjectFind { Name = "madeiras" })).Return.Single().Code);
            Assert.Equal("SI", (await Client.Documents.Series.List(PRT, Document.DocumentTypeEnum.OutputInternalDocument)).Return.Single().Serie);
            Assert.Equal("EI", (await Client.Documents.Series.List(PRT, Document.DocumentTypeEnum.EntryInternalDocument)).Return.Single().Serie);
            Assert.Equal("DF", (await Client.Documents.Series.List(PRT, Document.DocumentTypeEnum.ManufacturingDocument)).Return.Single().Serie);
        }

        [Fact]
        public async Task ProductionPickingLoadSaveHistoryImport()
        {
            Client Client = await _Server.Login();

            Assert.Equal(2, (await Client.ProductionPicking.Search(PRT, "OF20250001")).Return.Count);
            Assert.Equal(new[] { "OF20250001-1", "OF20250002-1" }, (await Client.ProductionPicking.SearchLine(PRT, new PickingSearchLine { Product = "mesa" })).Return.Select(l => l.BarCode));
            Assert.Equal(2, (await Client.ProductionPicking.SearchLine(PRT, new PickingSearchLine { Origin = new Document { Serie = "EC", Number = 7 } })).Return.Count);
            Assert.Equal(ErrorType.DataWarning, TypeOf(await Client.ProductionPicking.SearchLine(PRT, new PickingSearchLine { OnlyWithPicking = true })));

            IList<ProductionPicking> Loaded = (await Client.ProductionPicking.Get(PRT, "dev1", "OF20250001")).Return;
            Assert.Equal(new[] { "OF20250001-1", "OF20250001-2" }, Loaded.Select(p => p.Line.Line.BarCode));
            Assert.Equal(ErrorType.ValidationException, TypeOf(await Client.ProductionPicking.Get(PRT, "dev2", "OF20250001-1")));

            ProductionPicking First = Loaded[0];
            First.Picking.Device = "dev1";
            foreach (ProductionPickingDetail D in First.Details)
                D.Picking = D.Request;
            Assert.True((await Client.ProductionPicking.Save(PRT, new List<ProductionPicking> { First })).Return);

            ProductionPicking Reloaded = (await Client.ProductionPicking.Get(PRT, "dev2", "OF20250001-1")).Return.Single();
            Assert.Equal(PickingStatusEnum.Ready, Reloaded.Picking.Status);
            Assert.Equal(2m, Reloaded.Details[0].Picking);
            ProductionHistory Read = (await Client.ProductionPicking.History(PRT, First.Picking.ID, First.Details[0].ID)).Return.Single();
            Assert.Equal((0m, 2m, "admin"), (Read.QuantityOld, Read.QuantityRead.Value, Read.UserCode));
            Assert.Equal(ErrorType.Requirement, TypeOf(await Client.ProductionPicking.History(PRT, Loaded[1].Picking.ID, Loaded[1].Details[0].ID)));

            Assert.Equal(ErrorType.ValidationException, TypeOf(await Client.ProductionPicking.ClearSession(PRT, "dev2", Loaded[1].Picking.ID)));
            Assert.True((await Client.ProductionPicking.ClearSession(PRT, "dev1", Loaded[1].Picking.ID)).Return);

            ProductionPicking Source = (await Client.ProductionPicking.Search(PRT, "OF20250002")).Return.Single();
            ProductionPicking Imported = (await Client.ProductionPicking.Import(PRT, new ProductionImport { Device = "dev2", Source = Source.Picking.ID, Destination = First.Picking.ID, CancelLine = true })).Return;
            Assert.Equal((5, PickingStatusEnum.Partial), (Imported.Details.Count, Imported.Picking.Status));
            Assert.Equal(ErrorType.NotFound, TypeOf(await Client.ProductionPicking.Search(PRT, "OF20250002")));
        }

        [Fact]
        public async Task ProductionPackingSaveAndImage()
        {
            Client Client = await _Server.Login();

            ProductionPacking Packing = (await Client.ProductionPacking.Get(PRT, "OF20250001-2")).Return;
            Assert.Equal((4m, 3m, "CADEIRA-CARV"), (Packing.RequestedQtd, Packing.MissingQtd, Packing.Code));
            ProductionPackingSave Row = new ProductionPackingSave { SessionID = Guid.NewGuid(), DocumentSerie = "", Line = Packing.Line, BarCode = Packing.BarCode, Quantity = 2m };
            ProductionPackingSaveReturn Saved = (await Client.ProductionPacking.Save(PRT, "dev1", new List<ProductionPackingSave> { Row })).Return.Single(r => r.Line == Packing.Line);
            Assert.Equal("DF 2025/1", Saved.DocMask);
            Packing = (await Client.ProductionPacking.Get(PRT, "OF20250001-2")).Return;
            Assert.Equal((1m, 3m), (Packing.MissingQtd, Packing.OtherPackings));

            ProductionPackingImages Image = (await Client.ProductionPacking.SaveImage(PRT, "dev1", new ProductionPackingImagesSave { LineID = Packing.Line, PackingLineID = Saved.SyncID.Value, BarCode = Packing.BarCode, FileName = "a.jpg", Data = new byte[] { 1, 2, 3 } })).Return;
            Assert.Contains((await Client.ProductionPacking.Get(PRT, "OF20250001-2")).Return.Images, i => i.ID == Image.ID);

            Row.DocumentSerie = "XX";
            Assert.Equal(ErrorType.ValidationException, TypeOf(await Client.ProductionPacking.Save(PRT, "dev1", new List<ProductionPackingSave> { Row })));
        }

        [Fact]
        public async Task MaterialRequestCreateMovesStock()
        {
            Client Client = await _Server.Login();

            Product Can = (await Client.Products.Find(PRT, new ProductFind { BarCode = "5601000000086" })).Return.Single();
            Product Small = (await Client.Products.Find(PRT, new ProductFind { ID = Can.MaterialRequestProductID })).Return.Single();
            MaterialRequest Request = new MaterialRequest
            {
                OriginID = Guid.NewGuid(), Terminal = "dev1", OutputProduct = Can.ID, OutputQuantity = 1m, EntryProduct = Small.ID, EntryQuantity = 5m,
                GenerateSettings = new MaterialRequest.Settings { OutputSerie = "SI", OutputSubject = "INT", EntrySerie = "EI", EntrySubject = "XX" }
            };
            Assert.Equal(ErrorType.ValidationException, TypeOf(await Client.ProductionMaterialRequest.Create(PRT, new List<MaterialRequest> { Request })));

            Request.GenerateSettings.EntrySubject = "INT";
            MaterialRequest Made = (await Client.ProductionMaterialRequest.Create(PRT, new List<MaterialRequest> { Request })).Return.Single(r => r.OriginID == Request.OriginID);
            Assert.NotNull(Made.OutputDocumentLine);
            Assert.NotNull(Made.EntryDocumentLine);
            Assert.Equal(Can.Stock - 1, (await Client.Products.Find(PRT, new ProductFind { ID = Can.ID })).Return.Single().Stock);
            Assert.Equal(Small.Stock + 5, (await Client.Products.Find(PRT, new ProductFind { ID = Small.ID })).Return.Single().Stock);
        }
    }
}
