// Stand-in of the Fact API server: the data of data.json kept in memory behind one lock, the work
// each route does on it, and its refusals as the error lists the client reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Error = Midavo.API.Fact.Client.Error;
using Midavo.API.Fact.Client.Calls;
using Midavo.API.Fact.Client.Entities;
using Newtonsoft.Json;
using static Midavo.API.Fact.Client.Exceptions.ApiException;

namespace FactApi
{
    /// <summary>
    /// A user of the seed file, with its password and the codes of the companies it works in.
    /// </summary>
    public class UserRow : User
    {
        public string Password { get; set; }
        public List<string> Companies { get; set; }
    }

    /// <summary>
    /// A product request and the login of the user who made it.
    /// </summary>
    public class RequestRow : ProductsRequests
    {
        public string User { get; set; }
    }

    /// <summary>
    /// A picking with the sale order it comes from and the device that holds it, if any.
    /// </summary>
    public class PickingRow : ProductionPicking
    {
        public Document Origin { get; set; }
        [JsonIgnore]
        public string HeldBy { get; set; }
        [JsonIgnore]
        public DateTime? LoadedOn { get; set; }
    }

    /// <summary>
    /// The body of Login.
    /// </summary>
    public class Credentials
    {
        public string User { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// The body of ProductsRequests.Save; the request is the session user's.
    /// </summary>
    public class RequestSave
    {
        public Guid Product { get; set; }
        public decimal Quantity { get; set; }
        public DateTime Date { get; set; }
    }

    /// <summary>
    /// A refusal: the HTTP status and the one error sent back in the list.
    /// </summary>
    public class Refused : Exception
    {
        public Refused(int Status, ErrorType Type, string Message, string Record = null) : base(Message)
        {
            this.Status = Status;
            this.Type = Type;
            this.Record = Record;
        }

        public int Status { get; }
        public ErrorType Type { get; }
        public string Record { get; }
    }

    /// <summary>
    /// The server's state. The public lists are the seed file's shape; the rest is made at run time.
    /// </summary>
    public class Store
    {
        public string Version => "1.2209.1.0";

        public List<Company> Companies { get; set; }
        public List<UserRow> Users { get; set; }
        public List<Product> Products { get; set; }
        public Dictionary<Guid, List<Guid>> Substitutes { get; set; }
        public List<Subject> Subjects { get; set; }
        public List<DocumentSeries> Series { get; set; }
        public List<RequestRow> Requests { get; set; }
        public List<PickingRow> Pickings { get; set; }
        public List<ProductionPacking> Packings { get; set; }

        private readonly object _Lock = new object();
        private readonly Dictionary<string, UserRow> _Sessions = new Dictionary<string, UserRow>();
        private readonly List<ProductionHistory> _History = new List<ProductionHistory>();
        private readonly Dictionary<Guid, ProductionPacking> _Synced = new Dictionary<Guid, ProductionPacking>();
        private readonly Dictionary<Guid, byte[]> _Images = new Dictionary<Guid, byte[]>();
        private readonly Dictionary<string, int> _Numbers = new Dictionary<string, int>();
        private readonly Dictionary<Guid, MaterialRequest> _Created = new Dictionary<Guid, MaterialRequest>();

        /// <summary>
        /// Products in pickings are given by ProductID alone and are joined to the catalogue here;
        /// a request with no date is dated at the start.
        /// </summary>
        public static Store Load(string Path)
        {
            Store Store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(Path));
            foreach (PickingRow P in Store.Pickings)
            {
                P.Line.Product = Store.ProductOf(P.Line.Product.ID);
                foreach (ProductionPickingDetail D in P.Details)
                    D.Product = Store.ProductOf(D.Product.ID);
            }
            Store.Requests.Where(r => r.Requested == default).ToList().ForEach(r => r.Requested = DateTime.Now);
            return Store;
        }

        /// <summary>
        /// Runs Work under the lock and answers its result as JSON, or the refusal as an error list.
        /// </summary>
        public IResult Do(Func<object> Work)
        {
            try
            {
                lock (_Lock)
                    return Results.Text(JsonConvert.SerializeObject(Work()), "application/json");
            }
            catch (Refused R)
            {
                Error E = new Error { Type = R.Type, Code = ((int)R.Type).ToString("D5"), Message = R.Message, Record = R.Record };
                return Results.Text(JsonConvert.SerializeObject(new[] { E }), "application/json", null, R.Status);
            }
        }

        /// <summary>
        /// Reads the JSON body as T (null when empty) and then does Work with it.
        /// </summary>
        public async Task<IResult> Do<T>(HttpRequest Request, Func<T, object> Work)
        {
            T Body = JsonConvert.DeserializeObject<T>(await new StreamReader(Request.Body).ReadToEndAsync());
            return Do(() => Work(Body));
        }

        /// <summary>
        /// Null when the call may go on: a known token, and a company in the path that exists and
        /// that the user works in. A missing or unknown token is 401; another company is Logout.
        /// </summary>
        public IResult Check(HttpContext Context)
        {
            string Header = Context.Request.Headers.Authorization.ToString();
            UserRow User;
            lock (_Lock)
                _Sessions.TryGetValue(Header.StartsWith("Bearer ") ? Header.Substring(7) : "", out User);
            if (User == null)
                return Results.StatusCode(401);
            Context.Items["User"] = User;
            string Code = Context.Request.RouteValues["Company"] as string;
            if (Code == null || User.Companies.Contains(Code))
                return null;
            if (Companies.Any(c => c.Code == Code))
                return Do(() => throw new Refused(403, ErrorType.Logout, $"O utilizador {User.Login} não tem acesso à empresa {Code}", Code));
            return Do(() => throw new Refused(404, ErrorType.NotFound, $"A empresa {Code} não existe", Code));
        }

        public UserRow User(HttpContext Context) => (UserRow)Context.Items["User"];

        public string Login(string User, string Password)
        {
            UserRow Row = Users.FirstOrDefault(u => Same(u.Login, User) && u.Password == Password) ?? throw new Refused(400, ErrorType.ValidationException, "Utilizador ou password inválidos", User);
            string Token = Guid.NewGuid().ToString("N");
            _Sessions[Token] = Row;
            return Token;
        }

        public IList<Company> CompaniesOf(UserRow User) => Companies.Where(c => User.Companies.Contains(c.Code)).ToList();

        public User UserOf(string Login)
        {
            UserRow Row = Users.FirstOrDefault(u => Same(u.Login, Login)) ?? throw new Refused(404, ErrorType.NotFound, $"O utilizador {Login} não existe", Login);
            return new User { Login = Row.Login, Name = Row.Name };
        }

        /// <summary>
        /// Empty filter fields do not filter; Terms are words each found in the code or the name.
        /// Nothing found is a DataWarning.
        /// </summary>
        public IList<Product> FindProducts(ProductFind F)
        {
            F ??= new ProductFind();
            string[] Words = (F.Terms ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
            List<Product> Found = Products.Where(p => (F.ChangedFrom == null || p.ChangedDate >= F.ChangedFrom)
                && (F.ID == null || p.ID == F.ID)
                && (string.IsNullOrEmpty(F.Code) || Same(p.Code, F.Code))
                && (string.IsNullOrEmpty(F.BarCode) || p.BarCode == F.BarCode || p.BarCodes?.Any(b => b.BarCode == F.BarCode) == true)
                && Words.All(w => Has(p.Code, w) || Has(p.Name, w))
                && (!F.OnlyActive || p.Active)).ToList();
            return Found.Any() ? Found : throw new Refused(404, ErrorType.DataWarning, "Não foram encontrados artigos", F.BarCode ?? F.Code ?? F.Terms);
        }

        /// <summary>
        /// A product with no substitutes is ArgumentNotFound.
        /// </summary>
        public IList<Product> SubstitutesOf(Guid Product)
        {
            ProductOf(Product);
            if (Substitutes.TryGetValue(Product, out List<Guid> IDs) && IDs.Any())
                return IDs.Select(ProductOf).ToList();
            throw new Refused(404, ErrorType.ArgumentNotFound, "O artigo não tem substitutos", Product.ToString());
        }

        public bool AddSubstitute(Guid Parent, Guid Product)
        {
            ProductOf(Parent);
            ProductOf(Product);
            if (!Substitutes.TryGetValue(Parent, out List<Guid> IDs))
                Substitutes[Parent] = IDs = new List<Guid>();
            if (!IDs.Contains(Product))
                IDs.Add(Product);
            return true;
        }

        /// <summary>
        /// The user's pending requests, or those no longer pending made from the date From on.
        /// </summary>
        public IList<ProductsRequests> RequestsOf(string Login, bool Finished, DateTime From) =>
            Requests.Where(r => Same(r.User, Login) && (r.Status != ProductsRequests.RequestStatusEnum.Pending) == Finished && r.Requested >= From).ToList<ProductsRequests>();

        public ProductsRequests SaveRequest(RequestSave Save, UserRow User)
        {
            Product P = ProductOf(Save.Product);
            RequestRow Row = new RequestRow { ID = Guid.NewGuid(), User = User.Login, ProductDescription = P.Name, ProductFullCode = P.FullCode, ProductBarcode = P.BarCode, RequestQtd = Save.Quantity, Requested = Save.Date };
            Requests.Add(Row);
            return Row;
        }

        /// <summary>
        /// Only a pending request can be removed.
        /// </summary>
        public bool RemoveRequest(Guid ID)
        {
            RequestRow Row = Requests.FirstOrDefault(r => r.ID == ID && r.Status == ProductsRequests.RequestStatusEnum.Pending) ?? throw new Refused(404, ErrorType.NotFound, "A requisição não existe ou já não está pendente", ID.ToString());
            return Requests.Remove(Row);
        }

        /// <summary>
        /// A null filter lists every subject; Code and VAT match whole, Name in part.
        /// </summary>
        public IList<Subject> FindSubjects(SubjectFind F) => Subjects.Where(s => F == null
            || ((string.IsNullOrEmpty(F.Code) || Same(s.Code, F.Code)) && (string.IsNullOrEmpty(F.Name) || Has(s.Name, F.Name)) && (string.IsNullOrEmpty(F.VAT) || s.VAT == F.VAT))).ToList();

        public IList<DocumentSeries> SeriesOf(Document.DocumentTypeEnum Type) => Series.Where(s => s.Type == Type).ToList();

        /// <summary>
        /// The pickings of an order or of one order line, held for Device from now on; refused
        /// while another device holds one of them.
        /// </summary>
        public IList<PickingRow> LoadPickings(string Device, string BarCode)
        {
            List<PickingRow> Found = SearchPickings(BarCode).ToList();
            Found.ForEach(p => CheckHolder(p, Device));
            foreach (PickingRow P in Found.Where(p => p.HeldBy != Device))
            {
                P.HeldBy = P.Picking.Device = Device;
                P.LoadedOn = DateTime.Now;
            }
            return Found;
        }

        public bool ClearSession(string Device, Guid Picking)
        {
            PickingRow P = PickingOf(Picking);
            CheckHolder(P, Device);
            P.HeldBy = null;
            return true;
        }

        /// <summary>
        /// A detail line with no readings saved is a Requirement.
        /// </summary>
        public IList<ProductionHistory> HistoryOf(Guid Picking, Guid Line)
        {
            PickingOf(Picking);
            List<ProductionHistory> Found = _History.Where(h => h.picking == Picking && h.line == Line).ToList();
            return Found.Any() ? Found : throw new Refused(404, ErrorType.Requirement, "A linha não tem leituras", Line.ToString());
        }

        /// <summary>
        /// Copies the detail lines of Source into Destination, with nothing picked yet; CancelLine
        /// marks Source cancelled (-100).
        /// </summary>
        public ProductionPicking Import(ProductionImport Import)
        {
            PickingRow Source = PickingOf(Import.Source), Destination = PickingOf(Import.Destination);
            CheckHolder(Source, Import.Device);
            CheckHolder(Destination, Import.Device);
            foreach (ProductionPickingDetail D in Source.Details)
                Destination.Details.Add(new ProductionPickingDetail { ID = Guid.NewGuid(), Line = D.Line, Product = D.Product, Request = D.Request, Location = D.Location, Manual = D.Manual });
            if (Import.CancelLine)
                Source.Picking.Status = (PickingStatusEnum)(-100);
            Destination.Picking.Status = StatusOf(Destination);
            return Destination;
        }

        /// <summary>
        /// Takes the sent quantities, volumes and products of the details (a detail it doesn't hold
        /// is added as a manual line), keeps a history entry for each changed line and the status
        /// sent, and frees the picking.
        /// </summary>
        public bool SavePickings(List<ProductionPicking> Sent, UserRow User)
        {
            List<(PickingRow Row, ProductionPicking Sent)> Pairs = Sent.Select(s => (PickingOf(s.Picking.ID), s)).ToList();
            Pairs.ForEach(p => CheckHolder(p.Row, p.Sent.Picking.Device));
            foreach ((PickingRow Row, ProductionPicking S) in Pairs)
            {
                foreach (ProductionPickingDetail D in S.Details ?? new List<ProductionPickingDetail>())
                {
                    ProductionPickingDetail Old = Row.Details.FirstOrDefault(d => d.ID == D.ID);
                    if (Old == null)
                        Row.Details.Add(Old = new ProductionPickingDetail { ID = D.ID, Line = D.Line, Location = D.Location, Manual = true });
                    if (Old.Picking != D.Picking || Old.Lacking != D.Lacking)
                        _History.Add(new ProductionHistory { ID = Guid.NewGuid(), picking = Row.Picking.ID, line = D.ID, UserCode = User.Login, UserName = User.Name, Device = S.Picking.Device, ReadOn = Row.LoadedOn ?? DateTime.Now, FinishedOn = DateTime.Now, QuantityOld = Old.Picking ?? 0, QuantityRead = D.Picking });
                    Old.Picking = D.Picking;
                    Old.Lacking = D.Lacking;
                    Old.Substituted = D.Substituted;
                    Old.Product = ProductOf(D.Product.ID);
                }
                Row.Picking.Volumes = S.Picking.Volumes;
                Row.Picking.Device = S.Picking.Device;
                Row.Picking.Status = S.Picking.Status;
                Row.HeldBy = null;
            }
            return true;
        }

        /// <summary>
        /// Pickings whose order or order line carries the bar code; none is NotFound.
        /// </summary>
        public IList<PickingRow> SearchPickings(string BarCode)
        {
            List<PickingRow> Found = Pickings.Where(p => p.Document.BarCode == BarCode || p.Line.Line.BarCode == BarCode).ToList();
            return Found.Any() ? Found : throw new Refused(404, ErrorType.NotFound, $"Não foram encontrados pickings com o código {BarCode}", BarCode);
        }

        /// <summary>
        /// Order lines by bar code, product code or name, sale order and document (series and
        /// number); OnlyWithPicking keeps those with something picked. None is a DataWarning.
        /// </summary>
        public IList<PickingSearchLineReturn> SearchLines(PickingSearchLine F)
        {
            List<PickingSearchLineReturn> Found = Pickings.Where(p => (string.IsNullOrEmpty(F.BarCode) || p.Document.BarCode == F.BarCode || p.Line.Line.BarCode == F.BarCode)
                && (string.IsNullOrEmpty(F.Product) || Has(p.Line.Product.Code, F.Product) || Has(p.Line.Product.Name, F.Product))
                && (!F.OnlyWithPicking || p.Details.Any(d => d.Picking > 0))
                && SameDocument(F.Origin, p.Origin) && SameDocument(F.Document, p.Document))
                .Select(p => new PickingSearchLineReturn { Id = p.Line.Line.ID, BarCode = p.Line.Line.BarCode, Quantity = p.Picking.Requested, LastPicking = _History.Where(h => h.picking == p.Picking.ID).Max(h => h.FinishedOn), Document = p.Document, Origin = p.Origin, Product = p.Line.Product }).ToList();
            return Found.Any() ? Found : throw new Refused(404, ErrorType.DataWarning, "Não foram encontradas linhas", F.BarCode ?? F.Product);
        }

        /// <summary>
        /// The packing line of a bar code, with the status of the picking of the same order line.
        /// </summary>
        public ProductionPacking PackingOf(string BarCode)
        {
            ProductionPacking P = Packings.FirstOrDefault(p => p.BarCode == BarCode) ?? throw new Refused(404, ErrorType.NotFound, $"Não foi encontrado packing com o código {BarCode}", BarCode);
            P.Picking = new ProductionPackingPicking { Status = Pickings.FirstOrDefault(k => k.Line.Line.ID == P.Line)?.Picking.Status ?? PickingStatusEnum.Pending };
            return P;
        }

        /// <summary>
        /// Adds the quantities to the packed ones (CloseLine leaves nothing missing) on one new
        /// manufacturing document per series; each row comes back with its line, the document and
        /// the SyncID that SaveImage takes.
        /// </summary>
        public List<ProductionPackingSaveReturn> SavePackings(List<ProductionPackingSave> Rows)
        {
            var Pairs = Rows.Select(r => (Row: r, Packing: Packings.FirstOrDefault(p => p.Line == r.Line) ?? throw new Refused(404, ErrorType.NotFound, $"Não foi encontrado packing com o código {r.BarCode}", r.BarCode), Serie: SerieOf(Document.DocumentTypeEnum.ManufacturingDocument, r.DocumentSerie))).ToList();
            Dictionary<DocumentSeries, string> Masks = Pairs.Select(p => p.Serie).Distinct().ToDictionary(s => s, s => $"{s.Serie} {s.Year}/{_Numbers[s.Serie] = _Numbers.GetValueOrDefault(s.Serie) + 1}");
            List<ProductionPackingSaveReturn> Saved = new List<ProductionPackingSaveReturn>();
            foreach ((ProductionPackingSave R, ProductionPacking P, DocumentSeries S) in Pairs)
            {
                P.OtherPackings += R.Quantity;
                P.MissingQtd = R.CloseLine ? 0 : Math.Max(0, P.RequestedQtd - P.OtherPackings);
                ProductionPackingSaveReturn Row = new ProductionPackingSaveReturn { SessionID = R.SessionID, DocumentSerie = S.Serie, Line = R.Line, BarCode = R.BarCode, Quantity = R.Quantity, CloseLine = R.CloseLine, NewLine = Guid.NewGuid(), DocMask = Masks[S], SyncID = Guid.NewGuid() };
                _Synced[Row.SyncID.Value] = P;
                Saved.Add(Row);
            }
            return Saved;
        }

        /// <summary>
        /// Keeps the image of a saved packing line (PackingLineID is the SyncID Save gave) and lists
        /// it in that packing's Images.
        /// </summary>
        public ProductionPackingImages SaveImage(ProductionPackingImagesSave Image)
        {
            ProductionPacking P = _Synced.GetValueOrDefault(Image.PackingLineID) ?? throw new Refused(404, ErrorType.NotFound, "A linha de packing não foi gravada", Image.BarCode);
            ProductionPackingImages Row = new ProductionPackingImages { ID = Guid.NewGuid(), File = Image.FileName, FileName = Image.FileName, Obs = Image.Obs };
            _Images[Row.ID] = Image.Data;
            (P.Images ??= new List<ProductionPackingImages>()).Add(Row);
            return Row;
        }

        /// <summary>
        /// Checks every product, series and subject first, then takes the output quantity out of
        /// stock and puts the entry quantity in, each on a new document line. A request already
        /// made (same OriginID) comes back as it was.
        /// </summary>
        public IList<MaterialRequest> CreateMaterialRequests(List<MaterialRequest> Rows)
        {
            foreach (MaterialRequest R in Rows.Where(r => !_Created.ContainsKey(r.OriginID)))
            {
                ProductOf(R.OutputProduct);
                SerieOf(Document.DocumentTypeEnum.OutputInternalDocument, R.GenerateSettings?.OutputSerie);
                SubjectOf(R.GenerateSettings?.OutputSubject);
                if (R.EntryProduct != null)
                {
                    ProductOf(R.EntryProduct.Value);
                    SerieOf(Document.DocumentTypeEnum.EntryInternalDocument, R.GenerateSettings?.EntrySerie);
                    SubjectOf(R.GenerateSettings?.EntrySubject);
                }
            }
            return Rows.Select(R => _Created.GetValueOrDefault(R.OriginID) ?? (_Created[R.OriginID] = Create(R))).ToList();
        }

        private MaterialRequest Create(MaterialRequest R)
        {
            Move(ProductOf(R.OutputProduct), -R.OutputQuantity);
            R.OutputDocumentLine = Guid.NewGuid();
            if (R.EntryProduct != null)
            {
                Move(ProductOf(R.EntryProduct.Value), R.EntryQuantity);
                R.EntryDocumentLine = Guid.NewGuid();
            }
            return R;
        }

        private static void Move(Product P, decimal Quantity)
        {
            P.Stock += (double)Quantity;
            P.ChangedDate = DateTimeOffset.Now;
        }

        private Product ProductOf(Guid ID) => Products.FirstOrDefault(p => p.ID == ID) ?? throw new Refused(404, ErrorType.NotFound, $"O artigo {ID} não existe", ID.ToString());

        private PickingRow PickingOf(Guid ID) => Pickings.FirstOrDefault(p => p.Picking.ID == ID) ?? throw new Refused(404, ErrorType.NotFound, $"O picking {ID} não existe", ID.ToString());

        /// <summary>
        /// An empty code takes the type's default series.
        /// </summary>
        private DocumentSeries SerieOf(Document.DocumentTypeEnum Type, string Code) =>
            Series.FirstOrDefault(s => s.Type == Type && (string.IsNullOrEmpty(Code) ? s.Default : Same(s.Serie, Code))) ?? throw new Refused(400, ErrorType.ValidationException, $"A série '{Code}' não existe para {Type}", Code);

        private Subject SubjectOf(string Code) => Subjects.FirstOrDefault(s => Same(s.Code, Code)) ?? throw new Refused(400, ErrorType.ValidationException, $"O sujeito '{Code}' não existe", Code);

        private static void CheckHolder(PickingRow P, string Device)
        {
            if (P.HeldBy != null && P.HeldBy != Device)
                throw new Refused(409, ErrorType.ValidationException, $"O picking {P.Line.Line.BarCode} está em uso no terminal {P.HeldBy}", P.Line.Line.BarCode);
        }

        /// <summary>
        /// Ready when every line has all its request picked and nothing lacking, Partial when
        /// something is picked, else Pending.
        /// </summary>
        private static PickingStatusEnum StatusOf(ProductionPicking P) =>
            P.Details.All(d => (d.Lacking ?? 0) <= 0 && (d.Picking ?? 0) >= d.Request) ? PickingStatusEnum.Ready
            : P.Details.Any(d => d.Picking > 0) ? PickingStatusEnum.Partial : PickingStatusEnum.Pending;

        private static bool SameDocument(Document Filter, Document D) => Filter == null || (D != null && Same(D.Serie, Filter.Serie) && D.Number == Filter.Number);

        private static bool Same(string A, string B) => string.Equals(A, B, StringComparison.OrdinalIgnoreCase);

        private static bool Has(string Text, string Part) => Text?.Contains(Part, StringComparison.OrdinalIgnoreCase) == true;
    }
}
