// Stand-in of the Fact API server: the routes Midavo.API.Fact.Client calls, with the verbs and JSON
// bodies it sends and reads, each handed to the Store that holds the data of data.json.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Midavo.API.Fact.Client.Calls;
using Midavo.API.Fact.Client.Entities;

namespace FactApi
{
    /// <summary>
    /// Builds the server; tests start it in-process with "--urls http://127.0.0.1:0" and read
    /// the bound address from Urls after StartAsync.
    /// </summary>
    public static class Server
    {
        public static void Main(string[] args) => Build(args).Run();

        /// <summary>
        /// Every Build loads data.json from the program's folder afresh, so each server starts from
        /// the seed.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            WebApplication App = WebApplication.CreateBuilder(args).Build();
            Store Store = Store.Load(Path.Combine(AppContext.BaseDirectory, "data.json"));

            App.MapGet("/api/Version", () => Store.Do(() => Store.Version));
            App.MapPost("/api/Login", (HttpRequest R) => Store.Do<Credentials>(R, C => Store.Login(C.User, C.Password)));

            // Every other route needs the session token and, where the path names one, a company
            // the session's user works in.
            RouteGroupBuilder Api = App.MapGroup("/api").AddEndpointFilter(async (Context, Next) => (object)Store.Check(Context.HttpContext) ?? await Next(Context));

            Api.MapGet("/Companies", (HttpContext C) => Store.Do(() => Store.CompaniesOf(Store.User(C))));
            Api.MapGet("/Users/{Company}/{Login}", (string Login) => Store.Do(() => Store.UserOf(Login)));

            Api.MapPost("/Products/{Company}/Find", (HttpRequest R) => Store.Do<ProductFind>(R, F => Store.FindProducts(F)));
            Api.MapGet("/Products/{Company}/Substitutes/{Product:guid}", (Guid Product) => Store.Do(() => Store.SubstitutesOf(Product)));
            Api.MapPost("/Products/{Company}/Substitutes/{Parent:guid}/{Product:guid}", (Guid Parent, Guid Product) => Store.Do(() => Store.AddSubstitute(Parent, Product)));

            Api.MapGet("/product/requests/{Company}/{Login}", (string Login) => Store.Do(() => Store.RequestsOf(Login, false, DateTime.MinValue)));
            Api.MapGet("/product/requests/Finished/{Company}/{Login}/{From:datetime}", (string Login, DateTime From) => Store.Do(() => Store.RequestsOf(Login, true, From)));
            Api.MapPut("/product/requests/{Company}", (HttpRequest R) => Store.Do<RequestSave>(R, S => Store.SaveRequest(S, Store.User(R.HttpContext))));
            Api.MapDelete("/product/requests/{Company}/{ID:guid}", (Guid ID) => Store.Do(() => Store.RemoveRequest(ID)));

            Api.MapPost("/Subjects/{Company}/Search", (HttpRequest R) => Store.Do<SubjectFind>(R, F => Store.FindSubjects(F)));
            Api.MapGet("/Documents/{Company}/Series/{Type}", (Document.DocumentTypeEnum Type) => Store.Do(() => Store.SeriesOf(Type)));

            Api.MapGet("/ProductionPicking/{Company}/Load/{Device}/{BarCode}", (string Device, string BarCode) => Store.Do(() => Store.LoadPickings(Device, BarCode)));
            Api.MapDelete("/ProductionPicking/{Company}/Session/{Device}/{Picking:guid}", (string Device, Guid Picking) => Store.Do(() => Store.ClearSession(Device, Picking)));
            Api.MapGet("/ProductionPicking/{Company}/History/{Picking:guid}/{Line:guid}", (Guid Picking, Guid Line) => Store.Do(() => Store.HistoryOf(Picking, Line)));
            Api.MapPost("/ProductionPicking/{Company}/Import", (HttpRequest R) => Store.Do<ProductionImport>(R, I => Store.Import(I)));
            Api.MapPost("/ProductionPicking/{Company}/Save", (HttpRequest R) => Store.Do<List<ProductionPicking>>(R, P => Store.SavePickings(P, Store.User(R.HttpContext))));
            Api.MapGet("/ProductionPicking/{Company}/Search/{BarCode}", (string BarCode) => Store.Do(() => Store.SearchPickings(BarCode)));
            Api.MapPost("/ProductionPicking/{Company}/SearchLine", (HttpRequest R) => Store.Do<PickingSearchLine>(R, F => Store.SearchLines(F)));

            Api.MapGet("/ProductionPacking/{Company}/{BarCode}", (string BarCode) => Store.Do(() => Store.PackingOf(BarCode)));
            Api.MapPost("/ProductionPacking/{Company}/Save/{Device}", (HttpRequest R) => Store.Do<List<ProductionPackingSave>>(R, Rows => Store.SavePackings(Rows)));
            Api.MapPost("/ProductionPacking/{Company}/Images/{Device}", (HttpRequest R) => Store.Do<ProductionPackingImagesSave>(R, I => Store.SaveImage(I)));

            Api.MapPost("/ProductionMaterialRequest/{Company}", (HttpRequest R) => Store.Do<List<MaterialRequest>>(R, Rows => Store.CreateMaterialRequests(Rows)));
            return App;
        }
    }
}
