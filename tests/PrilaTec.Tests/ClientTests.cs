/*
 * Tests the REST client against a real HTTP listener on a free loopback port. Each test starts its
 * own Server, whose reply depends only on the request path, calls one client method, and checks
 * the wrapped result's Status, Return, or Errors by type and code. No state is shared between
 * tests: each owns its listener and closes it through a using declaration. The refused-connection
 * test uses a port that nothing listens on.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Midavo.API.Fact.Client;
using Midavo.API.Fact.Client.Exceptions;
using Xunit;

namespace PrilaTec.Tests
{
    /// <summary>
    /// The REST client's own rules, against a loopback listener started by each test.
    /// </summary>
    public class ClientTests
    {
        /// <summary>
        /// Answers every request with what Reply gives for its path, after Delay milliseconds, and
        /// keeps the Authorization header each request carried.
        /// </summary>
        private sealed class Server : IDisposable
        {
            private readonly HttpListener _Listener = new HttpListener();

            public ConcurrentQueue<string> Authorizations { get; } = new ConcurrentQueue<string>();
            public string Url { get; }

            public Server(Func<string, (int Status, string Body)> Reply, int Delay = 0)
            {
                // HttpListener needs a prefix that ends with a slash; FreePort gives a port that
                // was unbound a moment before.
                Url = $"http://127.0.0.1:{FreePort()}/";
                _Listener.Prefixes.Add(Url);
                _Listener.Start();
                // Requests are handled one at a time: the loop awaits the whole reply before
                // accepting the next one, so Authorizations keeps the order of the requests. Every
                // exception is swallowed, including the one GetContextAsync throws once Dispose
                // closes the listener; IsListening is then false and the loop ends.
                Task.Run(async () =>
                {
                    while (_Listener.IsListening)
                    {
                        try
                        {
                            HttpListenerContext Context = await _Listener.GetContextAsync();
                            // The header collection gives null for a request without
                            // Authorization, and that null is queued too.
                            Authorizations.Enqueue(Context.Request.Headers["Authorization"]);
                            // The wait comes before the reply is built, so the client gets no
                            // status until Delay milliseconds have passed.
                            await Task.Delay(Delay);
                            (int Status, string Body) = Reply(Context.Request.Url.AbsolutePath);
                            Context.Response.StatusCode = Status;
                            Context.Response.ContentType = "application/json";
                            await Context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(Body));
                            Context.Response.Close();
                        }
                        catch (Exception)
                        {
                        }
                    }
                });
            }

            public void Dispose() => _Listener.Close();
        }

        /// <summary>
        /// Binding to port 0 lets the system choose an unused loopback port. The listener stops at
        /// once, so the port is free again for a Server or, in the refused test, left with nothing
        /// listening.
        /// </summary>
        private static int FreePort()
        {
            TcpListener Listener = new TcpListener(IPAddress.Loopback, 0);
            Listener.Start();
            int Port = ((IPEndPoint)Listener.LocalEndpoint).Port;
            Listener.Stop();
            return Port;
        }

        [Fact]
        public async Task SuccessBodyIsReadIntoReturn()
        {
            using Server Server = new Server(Path => (200, "[{\"Code\":\"01\",\"Name\":\"Loja\",\"nif\":\"500100200\"}]"));

            // The body uses the key nif, yet the test reads VAT, and ToString must join Code and
            // Name as 01 - Loja; both assertions pin how the client maps this JSON.
            var Result = await new Client(Server.Url, 5).Companies.All();

            Assert.Equal(StatusEnum.Ok, Result.Status);
            Assert.Equal("01 - Loja", Result.Return.Single().ToString());
            Assert.Equal("500100200", Result.Return.Single().VAT);
        }

        [Fact]
        public async Task IsConnectedReadsTheVersion()
        {
            using Server Server = new Server(Path => Path == "/api/Version" ? (200, "\"1.2209.1.0\"") : (404, ""));
            // Only /api/Version answers 200, and every other path gets 404. Its JSON string body
            // must be parsed into Api.Version as 1.2209.1.0.
            Client Api = new Client(Server.Url, 5);

            Assert.True((await Api.IsConnected()).Return);
            Assert.Equal(new Version(1, 2209, 1, 0), Api.Version);
        }

        [Theory]
        [InlineData(400, "[{\"Type\":8,\"Code\":\"00002\",\"Message\":\"Sem dados\"}]", ApiException.ErrorType.DataWarning, "00002")]
        [InlineData(401, "", ApiException.ErrorType.Session, "50000")]
        [InlineData(404, "", ApiException.ErrorType.NotFound, "00001")]
        public async Task ErrorResponseBecomesErrors(int Status, string Body, ApiException.ErrorType Type, string Code)
        {
            using Server Server = new Server(Path => (Status, Body));

            // Every path gets the theory's status and body. A 400 with an error list yields that
            // list's own code, 00002, as a DataWarning. A 401 or 404 with an empty body gives the
            // client's fixed codes, 50000 for Session and 00001 for NotFound. In every case the
            // result's Status is WithErros.
            var Result = await new Client(Server.Url, 5).Products.Substitutes("01", Guid.Empty);

            Assert.Equal(StatusEnum.WithErros, Result.Status);
            Assert.Equal(Type, Result.Errors.Single().Type);
            Assert.Equal(Code, Result.Errors.Single().Code);
        }

        [Fact]
        public async Task RefusedConnectionIsConnectionError()
        {
            // Nothing is bound to this port, so the connection is refused, and the client must
            // report it as a single Connection error with code 11000 rather than throw.
            var Result = await new Client($"http://127.0.0.1:{FreePort()}/", 5).Companies.All();

            Assert.Equal(ApiException.ErrorType.Connection, Result.Errors.Single().Type);
            Assert.Equal("11000", Result.Errors.Single().Code);
        }

        [Fact]
        public async Task SlowAnswerIsTimeoutError()
        {
            using Server Server = new Server(Path => (200, "[]"), Delay: 3000);

            // The reply waits 3000 ms, longer than the client's timeout of 1, so the call must end
            // with a single Timeout error, code 10000.
            var Result = await new Client(Server.Url, 1).Companies.All();

            Assert.Equal(ApiException.ErrorType.Timeout, Result.Errors.Single().Type);
            Assert.Equal("10000", Result.Errors.Single().Code);
        }

        [Fact]
        public async Task SetExpiredDropsTheSession()
        {
            using Server Server = new Server(Path => Path == "/api/Login" ? (200, "\"abc\"") : (200, "[]"));
            Client Api = new Client(Server.Url, 5);

            // Login answers with the token abc. The requests made are Login, Companies.All, and
            // Companies.All again after SetExpired.
            Assert.True((await Api.Login.Do("admin", "1234")).Return);
            await Api.Companies.All();
            Api.Auth.SetExpired();
            await Api.Companies.All();

            // The Login request carries no header, the call after it sends Bearer abc, and after
            // SetExpired no token is sent. xUnit compares the array and the queue item by item, in
            // order.
            Assert.Equal(new string[] { null, "Bearer abc", null }, Server.Authorizations);
        }
    }
}
