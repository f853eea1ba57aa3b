using Android.OS;
using Android.Print;
using Java.IO;
using System;
using System.IO;

namespace Midavo.Mobile.Extensions.Platforms.Droid
{
    /// <summary>
    /// Definição do PrintAdapter para impressão de arquivos
    /// </summary>
    public class CustomPrintDocumentAdapter : PrintDocumentAdapter
    {
        #region Properties
        /// <summary>
        /// Objeto com informações do arquivo
        /// </summary>
        internal string _File { get; set; }
        /// <summary>
        /// Nome do Arquivo
        /// </summary>
        internal string _FileName { get; set; }
        #endregion

        #region Constructors
        /// <inheritdoc />
        /// <summary>
        /// Cria a nova definição do PrintAdapter
        /// </summary>
        /// <param name="File">Arquivo qye será impresso</param>
        public CustomPrintDocumentAdapter(string File) : this(File, Path.GetFileName(File)) { }
        /// <inheritdoc />
        /// <summary>
        /// Cria a nova definição do PrintAdapter
        /// </summary>
        /// <param name="File">Arquivo qye será impresso</param>
        /// <param name="FileName">Nome que terá o arquivo na impressão</param>
        public CustomPrintDocumentAdapter(string File, string FileName)
        {
            // Holds a file path, not the file contents; the file is only opened in OnWrite, so a
            // missing file surfaces there rather than here.
            _File = File;
            _FileName = FileName;
        }
        #endregion

        #region Methods
        /// <inheritdoc />
        /// <summary>
        /// Define o Layout a ser usado na impressão
        /// </summary>
        /// <param name="oldAttributes">Attributes antigos</param>
        /// <param name="newAttributes">Attributes do layout atual</param>
        /// <param name="cancellationSignal">Signal de cancelamento</param>
        /// <param name="callback">CAllback de resultado</param>
        /// <param name="extras">Informações extras</param>
        public override void OnLayout(PrintAttributes oldAttributes, PrintAttributes newAttributes, CancellationSignal cancellationSignal, LayoutResultCallback callback, Bundle extras)
        {
            // A cancelled layout must be reported through OnLayoutCancelled and must not also call
            // OnLayoutFinished.
            if (cancellationSignal.IsCanceled)
            {
                callback.OnLayoutCancelled();
            }
            else
            {
                // The page count is left unknown, so the print framework works it out from the
                // bytes written in OnWrite.
                PrintDocumentInfo printDocumentInfo = new PrintDocumentInfo.Builder(_FileName).SetContentType(PrintContentType.Document).Build();
                // Passing true says the content changed, so the framework asks for a fresh write
                // after this layout.
                callback.OnLayoutFinished(printDocumentInfo, true);
            }
        }
        /// <inheritdoc />
        /// <summary>
        /// Executa a escrita no arquivo de impressão
        /// </summary>
        /// <param name="pages">Páginas a serem escritas</param>
        /// <param name="destination">Destino do Buffer</param>
        /// <param name="cancellationSignal">Signal de cancelamento</param>
        /// <param name="callback">Callback passado na definição do PrintAdapter</param>
        public override void OnWrite(PageRange[] pages, ParcelFileDescriptor destination, CancellationSignal cancellationSignal, WriteResultCallback callback)
        {
            InputStream input = null;
            OutputStream output = null;
            try
            {
                // The requested page ranges are ignored; the whole file is always copied, which is
                // why OnWrite reports AllPages.
                input = new FileInputStream(_File);
                output = new FileOutputStream(destination.FileDescriptor);


                byte[] buf = new byte[1024];
                int bytesRead;

                // Read returns -1 at end of stream, and the loop also stops on 0, so a zero-length
                // file writes nothing and still finishes.
                while ((bytesRead = input.Read(buf)) > 0)
                {
                    output.Write(buf, 0, bytesRead);
                }

                // Only reached when the copy completes; a failure is reported through OnWriteFailed.
                callback.OnWriteFinished(new PageRange[] { PageRange.AllPages });
            }
            catch (Java.IO.FileNotFoundException ee)
            {
                callback.OnWriteFailed(ee.Message);
            }
            catch (Exception ex)
            {
                callback.OnWriteFailed(ex.Message);
            }
            finally
            {
                // Both streams are closed here even when the copy throws; a close failure is
                // printed and not rethrown.
                try
                {
                    input?.Close();
                    output?.Close();
                }
                catch (Java.IO.IOException e)
                {
                    e.PrintStackTrace();
                }
            }
        }
        #endregion
    }
}
