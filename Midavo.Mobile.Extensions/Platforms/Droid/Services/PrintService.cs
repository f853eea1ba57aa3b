using Android.Graphics;
using Android.Print;
using Android.Views;
using Android.Webkit;
using Java.IO;
using Java.Lang;
using Midavo.Mobile.Extensions.Interfaces;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Midavo.Mobile.Extensions.Platforms.Droid.Services
{
    /// <inheritdoc />
    /// <summary>
    /// Service de impressão
    /// </summary>
    public class PrintService : IPrintService
    {
        #region Variables
        /// <summary>
        /// Context do Android
        /// </summary>
        private Android.Content.Context _context;
        #endregion

        #region Constructors
        /// <summary>
        /// Needs Xamarin.Essentials to have a current activity; building the service before that
        /// point throws.
        /// </summary>
        public PrintService()
        {
            // Recupera o contexto atual
            _context = Xamarin.Essentials.Platform.CurrentActivity;
            // Valida se o contexto é nulo
            if (_context == null)
            {
                // Dispara a mensagem de exceção específica
                throw new ApplicationException("Xamarin.Essentials não inicializado");
            }
        }
        #endregion

        #region Properties
        /// <inheritdoc />
        /// <summary>
        /// Informa se a versão do Android suporta o serviço de impressão
        /// </summary>
        public bool AllowPrint => Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Kitkat;
        #endregion

        #region Methods
        /// <inheritdoc />
        /// <summary>
        /// Envia a página atual para impressão.
        /// </summary>
        /// <param name="viewToPrint">the view to print(only the visible part is printed)</param>
        /// <returns>A task.</returns>
        public System.Threading.Tasks.Task Print(Xamarin.Forms.WebView viewToPrint)
        {
            // The default job name uses the current tick count, so calls made at different times
            // get different names.
            return Print(viewToPrint, $"MDIPrint_{System.DateTime.Now.Ticks}");
        }
        /// <inheritdoc />
        /// <summary>
        /// Envia a página atual para impressão.
        /// </summary>
        /// <param name="viewToPrint">the view to print(only the visible part is printed)</param>
        /// <param name="JobName">Name of the print job</param>
        /// <returns>A task.</returns>
        public System.Threading.Tasks.Task Print(Xamarin.Forms.WebView viewToPrint, string JobName)
        {
            // Valida se o serviço de impressão está disponível
            if (AllowPrint)
            {
                // Recupera o renderer da página
                var lpRenderer = Xamarin.Forms.Platform.Android.Platform.GetRenderer(viewToPrint);
                // Valida se o renderer é nulo
                if (lpRenderer == null)
                {
                    // Cria o renderer com base no contexto atual
                    lpRenderer = Xamarin.Forms.Platform.Android.Platform.CreateRendererWithContext(viewToPrint, _context);
                }
                // Valida se o lpRenderer está pronto para uso
                if (lpRenderer != null)
                {
                    // Recupera o webview do Renderer
                    var lpWebViewRenderer = (lpRenderer?.View as Xamarin.Forms.Platform.Android.WebViewRenderer);
                    // Valida se o WebView está pronto para uso
                    if (lpWebViewRenderer != null)
                    {
                        // Recupera o WebView nativo
                        var lpWebView = lpWebViewRenderer?.Control;
                        // Valida se o WebView nativo está pronto para uso
                        if (lpWebView != null)
                        {
                            // Chama o método de impressão do objeto
                            PrintWebView(lpWebView, JobName);
                        }
                    }
                }
                else
                {
                    // Dispara a exceção específica
                    throw new System.NotSupportedException($"A versão mínima do android é {Android.OS.BuildVersionCodes.Kitkat}");
                }
            }
            // Retorna a Task concluída
            return System.Threading.Tasks.Task.CompletedTask;
        }
        /// <inheritdoc />
        /// <summary>
        /// Envia o HTML para impressão.
        /// </summary>
        /// <param name="HTML">the html to print</param>
        /// <returns>A task.</returns>
        public System.Threading.Tasks.Task PrintHTML(string HTML)
        {
            // The default job name uses the current tick count, so calls made at different times
            // get different names.
            return PrintHTML(HTML, $"MDIPrint_{System.DateTime.Now.Ticks}");
        }
        /// <inheritdoc />
        /// <summary>
        /// Envia o HTML para impressão.
        /// </summary>
        /// <param name="HTML">the html to print</param>
        /// <param name="JobName">Name of the print job</param>
        /// <returns>A task.</returns>
        public async System.Threading.Tasks.Task PrintHTML(string HTML, string JobName)
        {
            // Cria o webview com base no HTML informado
            var lpView = await LoadPrintWebView(HTML, null);
            // valida se o WebView foi criado
            if (lpView != null)
            {
                // Chama a impressão do WebView
                PrintWebView(lpView, JobName);
                // Realiza o dispose
                lpView?.Dispose();
                // Limpa o objeto
                lpView = null;
            }
            else
            {
                // Dispara a exceção específica
                throw new System.Exception("Não foi possível carregar os dados HTML");
            }
        }
        /// <inheritdoc />
        /// <summary>
        /// Envia a URL para impressão.
        /// </summary>
        /// <param name="URL">the URL to print</param>
        /// <returns>A task.</returns>
        public System.Threading.Tasks.Task PrintURL(Uri URL)
        {
            // The default job name uses the current tick count, so calls made at different times
            // get different names.
            return PrintURL(URL, $"MDIPrint_{System.DateTime.Now.Ticks}");
        }
        /// <inheritdoc />
        /// <summary>
        /// Envia a URL para impressão.
        /// </summary>
        /// <param name="URL">the URL to print</param>
        /// <param name="JobName">Name of the print job</param>
        /// <returns>A task.</returns>
        public async System.Threading.Tasks.Task PrintURL(Uri URL, string JobName)
        {
            // Cria o webview com base na URL informada
            var lpView = await LoadPrintWebView(null, URL);
            // valida se o WebView foi criado
            if (lpView != null)
            {
                // Chama a impressão do WebView
                PrintWebView(lpView, JobName);
                // Realiza o dispose
                lpView?.Dispose();
                // Limpa o objeto
                lpView = null;
            }
            else
            {
                // Dispara a exceção específica
                throw new System.Exception("Não foi possível carregar os dados HTML");
            }
        }
        /// <inheritdoc />
        /// <summary>
        /// Envia o arquivo para impressão.
        /// </summary>
        /// <param name="File">the file to print</param>
        /// <returns>A task.</returns>
        public System.Threading.Tasks.Task PrintFile(FileInfo File)
        {
            // Valida se o arquivo é válido
            if ((File != null) && (File.Exists))
            {
                // Recupera o serviço de impressão
                var lbPrintManager = (_context.GetSystemService(Android.Content.Context.PrintService) as Android.Print.PrintManager);
                // Chama a impressão
                lbPrintManager.Print(File.Name, new CustomPrintDocumentAdapter(File.FullName, File.Name), null);
            }
            else
            {
                // Dispara a exceção específica
                throw new System.IO.FileNotFoundException();
            }
            // Retorna a task concluída
            return System.Threading.Tasks.Task.CompletedTask;
        }
        /// <inheritdoc />
        /// <summary>
        /// Envia a imagem para impressão.
        /// </summary>
        /// <param name="File">the image to print</param>
        /// <returns>A task.</returns>
        public async System.Threading.Tasks.Task PrintImage(FileInfo File)
        {
            // Valida se o arquivo é válido
            if ((File?.Exists ?? false))
            {
                // Cria o new photo printer
                var photoPrinter = new AndroidX.Print.PrintHelper(_context);
                // Define o Scale Mode
                photoPrinter.ScaleMode = AndroidX.Print.PrintHelper.ScaleModeFit;
                // Realiza a captura da imagem
                using (var SourceStream = File.Open(System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    // Recupera o bitmap a partir da Source Stream
                    var bitmap = (await BitmapFactory.DecodeStreamAsync(SourceStream));
                    // Realiza a impressão
                    photoPrinter.PrintBitmap(File.Name, bitmap);
                }
            }
            else
            {
                // Dispara a exceção específica
                throw new System.IO.FileNotFoundException();
            }
        }
        /// <summary>
        /// Carrega um WebView específico para impressão
        /// </summary>
        /// <param name="HTML">HTML a ser carregado(pode vir nulo)</param>
        /// <param name="URL">URL a ser carregada(pode vir nulo)</param>
        /// <returns>O WebView criado ou nulo em caso de falha</returns>
        private async Task<Android.Webkit.WebView> LoadPrintWebView(string HTML, System.Uri URL)
        {
            // Cria o task
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            // Cria o objeto
            var webView = new Android.Webkit.WebView(_context);
            // Define o cliente de observação de eventos
            webView.SetWebViewClient(new PrintWebViewClient(_context, tcs));
            // Valida se o URL foi preenchido
            if (URL != null)
            {
                // Realiza o carregamento a partir da URL informada
                webView.LoadUrl(URL.ToString());
            }
            else
            {
                // realiza o carregamento a partir do HTML informado
                webView.LoadDataWithBaseURL(null, HTML, "text/html", "UTF-8", null);
            }
            // Realiza o carregamento do objeto
            var lbLoadOK = await tcs.Task;
            // Verifica se o carregamento ocorreu conforme o esperado
            if (lbLoadOK)
            {
                // Retorna o webview criado
                return webView;
            }
            else
            {
                // Retorna nulo em caso de falha
                return null;
            }
        }
        /// <summary>
        /// Executa a impressão do WebView na camada nativa do Android
        /// </summary>
        /// <param name="WebView">WebView a ser impresso</param>
        /// <param name="JobName">Nome do Job de impressão</param>
        private void PrintWebView(Android.Webkit.WebView WebView, string JobName)
        {
            // Verifica se o WebView foi informado
            if (WebView != null)
            {
                // Recupera o serviço de impressão
                var lbPrintManager = (_context.GetSystemService(Android.Content.Context.PrintService) as Android.Print.PrintManager);
                // Define as configurações do WebView
                WebView.Settings.JavaScriptEnabled = true;
                // JavaScript and DOM storage are set only when printing, after the page has
                // already been loaded.
                WebView.Settings.DomStorageEnabled = true;
                // Define o tipo da camada
                WebView.SetLayerType(Android.Views.LayerType.Software, null);
                // Realiza a chamada da impressão
                lbPrintManager.Print(JobName, WebView.CreatePrintDocumentAdapter(JobName), null);
            }
        }
        #endregion
    }
}
