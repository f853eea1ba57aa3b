using Midavo.API.Fact.Client.Exceptions;
using Midavo.API.Fact.Client.HttpClientEx;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Midavo.API.Fact.Client
{
    /// <summary>
    /// REST client of the Fact API: sends JSON requests, keeps the session token and turns every
    /// answer or failure into a Result.
    /// </summary>
    public class Client
    {
        private readonly HttpClient _Http;
        private readonly TimeSpan _Timeout;

        /// <summary>
        /// Timeout is in seconds and applies to each request through TimeoutHandler.
        /// </summary>
        public Client(string url, int timeout)
        {
            _Timeout = TimeSpan.FromSeconds(timeout);
            _Http = new HttpClient(new TimeoutHandler { DefaultTimeout = _Timeout, InnerHandler = new HttpClientHandler() })
            {
                // An address that is no absolute URI is left unset, so each call fails with its error.
                BaseAddress = Uri.TryCreate(url, UriKind.Absolute, out Uri Address) ? Address : null,
                Timeout = System.Threading.Timeout.InfiniteTimeSpan
            };
            Auth = new Auth(this);
            Companies = new Companies(this);
            Documents = new Documents(this);
            Login = new Login(this);
            ProductionMaterialRequest = new ProductionMaterialRequests(this);
            ProductionPacking = new ProductionPackings(this);
            ProductionPicking = new ProductionPickings(this);
            Products = new Products(this);
            ProductsRequests = new ProductsRequests(this);
            Subjects = new Subjects(this);
            Users = new Users(this);
        }

        public Auth Auth { get; }
        public Companies Companies { get; }
        public Documents Documents { get; }
        public Login Login { get; }
        public ProductionMaterialRequests ProductionMaterialRequest { get; }
        public ProductionPackings ProductionPacking { get; }
        public ProductionPickings ProductionPicking { get; }
        public Products Products { get; }
        public ProductsRequests ProductsRequests { get; }
        public Subjects Subjects { get; }
        public Users Users { get; }

        /// <summary>
        /// API version, set by IsConnected.
        /// </summary>
        public Version Version { get; private set; }

        /// <summary>
        /// Token handed by the server at login and sent as a Bearer Authorization header; null
        /// means no session.
        /// </summary>
        internal string Token { get; set; }

        /// <summary>
        /// Asks the server for its version; true once it answered with one.
        /// </summary>
        public async Task<Result<bool>> IsConnected()
        {
            try
            {
                using (HttpResponseMessage Response = await GET("/api/Version"))
                {
                    Result<string> Res = await _processResponse<string>(Response);
                    if (Res.Status != StatusEnum.Ok)
                        return new Result<bool>(false, Res.Errors);
                    Version = new Version(Res.Return);
                    return new Result<bool>(true);
                }
            }
            catch (Exception e)
            {
                return _processException<bool>(e);
            }
        }

        public Task<HttpResponseMessage> GET(string Route) => _send(HttpMethod.Get, Route, null);

        public Task<HttpResponseMessage> POST(string Route) => _send(HttpMethod.Post, Route, null);

        public Task<HttpResponseMessage> POST(string Route, object Body) => _send(HttpMethod.Post, Route, Body);

        public Task<HttpResponseMessage> PUT(string Route, object Body) => _send(HttpMethod.Put, Route, Body);

        public Task<HttpResponseMessage> DELETE(string Route) => _send(HttpMethod.Delete, Route, null);

        /// <summary>
        /// A 2xx body is read as T. Otherwise 401 is the session, a JSON list of errors is taken as
        /// sent, and with no list 404 is NotFound and anything else a generic error.
        /// </summary>
        public async Task<Result<T>> _processResponse<T>(HttpResponseMessage Response)
        {
            string Body = await Response.Content.ReadAsStringAsync();
            if (Response.IsSuccessStatusCode)
                return new Result<T>(JsonConvert.DeserializeObject<T>(Body));
            if (Response.StatusCode == HttpStatusCode.Unauthorized)
                return _processException<T>(new SessionExpiredException("Sessão expirada, efetue novamente o login"));
            List<Error> Errors = Body.TrimStart().StartsWith("[") ? JsonConvert.DeserializeObject<List<Error>>(Body) : null;
            if (Errors?.Any() == true)
                return new Result<T>(default(T), Errors);
            if (Response.StatusCode == HttpStatusCode.NotFound)
                return _processException<T>(new NotFoundException("Registo não encontrado"));
            return _processException<T>(new Exception($"{(int)Response.StatusCode} {Response.ReasonPhrase}"));
        }

        /// <summary>
        /// A refused connection becomes ConnectionException and a cancelled request
        /// TimeoutException; the result carries the one error.
        /// </summary>
        public Result<T> _processException<T>(Exception e)
        {
            if (e is HttpRequestException)
                e = new ConnectionException(e.Message, e);
            else if (e is OperationCanceledException)
                e = new Exceptions.TimeoutException(e.Message, e);
            return new Result<T>(default(T), new List<Error> { new Error(e) });
        }

        private Task<HttpResponseMessage> _send(HttpMethod Method, string Route, object Body)
        {
            HttpRequestMessage Request = new HttpRequestMessage(Method, Route);
            Request.SetTimeout(_Timeout);
            if (Token != null)
                Request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            if (Body != null)
                Request.Content = new StringContent(JsonConvert.SerializeObject(Body), Encoding.UTF8, "application/json");
            return _Http.SendAsync(Request);
        }
    }
}
