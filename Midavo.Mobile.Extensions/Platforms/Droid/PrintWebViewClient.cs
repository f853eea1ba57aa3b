using Android.Content;
using Android.Webkit;
using System;
using System.Threading.Tasks;

namespace Midavo.Mobile.Extensions.Platforms.Droid
{
    /// <summary>
    /// Classe de observação de eventos de Web View utilizada na impressão
    /// </summary>
    public class PrintWebViewClient : WebViewClient
    {
        #region Variables
        /// <summary>
        /// Contexto Android
        /// </summary>
        protected Context _context;
        /// <summary>
        /// TaskCompletionSource vinculado ao objeto
        /// </summary>
        protected TaskCompletionSource<bool> _tcs;
        /// <summary>
        /// Timer de timeout, referenciado para não ser recolhido antes de disparar
        /// </summary>
        protected System.Threading.Timer _timer;
        #endregion

        #region Constructors
        /// <summary>
        /// Cria um novo observador de eventos de Web View
        /// </summary>
        /// <param name="context">Contexto a ser utilizado</param>
        public PrintWebViewClient(Context context, TaskCompletionSource<bool> tcs)
        {
            // Define o contexto
            _context = context;
            // Define o TaskCOmpletionSource a ser usado
            _tcs = tcs;
            // Cria o timer de timeout
            _timer = new System.Threading.Timer((_) =>
            {
                // The timer fires once after one minute (period -1). TrySetException has no effect
                // if the load already finished or failed.
                tcs.TrySetException(new TimeoutException());
            }, null, (int)TimeSpan.FromMinutes(1).TotalMilliseconds, -1);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Método chamado quando uma página é carregada
        /// </summary>
        /// <param name="view">View que está sendo carregada</param>
        /// <param name="url">URL que está sendo carregada</param>
        public override void OnPageFinished(WebView view, string url)
        {
            // OnPageFinished can fire more than once for the same load; only the first outcome is
            // kept because TrySetResult ignores later calls.
            _tcs.TrySetResult(true);
        }

        /// <summary>
        /// Método chamado quando um erro ocorre no carregamento da página
        /// </summary>
        /// <param name="view">View que está sendo carregada</param>
        /// <param name="request">Requisição</param>
        /// <param name="error">Erro capturado</param>
        public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
            // Any resource error fails the load, including errors on subresources, unless the page
            // already reported finished.
            _tcs.TrySetException(new Exception(error.Description));
        }

        /// <summary>
        /// Método chamado quando há requisição de authenticação
        /// </summary>
        /// <param name="view">View que está sendo carregada</param>
        /// <param name="handler">HttpAuthHandler</param>
        /// <param name="host">Host de requisição</param>
        /// <param name="realm">Realm de requisição</param>
        public override void OnReceivedHttpAuthRequest(WebView view, HttpAuthHandler handler, string host, string realm)
        {
            // Authentication is never answered; the load is failed instead so the awaiting caller
            // does not wait for the timeout.
            _tcs.TrySetException(new Exception("Autenticação necessaria"));
        }

        /// <summary>
        /// Método chamado quando um erro http é capturado
        /// </summary>
        /// <param name="view">View que está sendo carregada</param>
        /// <param name="request">Requisição</param>
        /// <param name="errorResponse">Resposta de erro</param>
        public override void OnReceivedHttpError(WebView view, IWebResourceRequest request, WebResourceResponse errorResponse)
        {
            // HTTP error codes also count as failure, with the message built from the status code
            // and reason, e.g. "404 - Not Found".
            _tcs.TrySetException(new Exception($"{errorResponse.StatusCode} - {errorResponse.ReasonPhrase}"));
        }

        /// <summary>
        /// Dispose do objeto
        /// </summary>
        /// <param name="disposing">Indica se está executando dispose</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion
    }
}
