using Android.Content;
using Android.Net;
using Midavo.Mobile.Extensions.Interfaces;
using System;
using System.IO;
using Xamarin.Essentials;

namespace Midavo.Mobile.Extensions.Platforms.Droid.Services
{
    /// <inheritdoc />
    /// <summary>
    /// Classe de controle da visualização de arquivos específica do Android
    /// </summary>
    /// <remarks>
    /// Cria uma nova instância da classe de visualização de arquivos
    /// </remarks>
    public class OpenFile : IOpenFile
	{
		#region Variables
		/// <summary>
		/// Contexto a ser utilizado
		/// </summary>
		private Context _context;
		#endregion

		#region Constructors
		/// <summary>
		/// Needs Xamarin.Essentials to have a current activity; building this service before that
		/// point throws.
		/// </summary>
		public OpenFile()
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

        #region Methods
        /// <inheritdoc />
        /// <summary>
        /// Método de abertura de arquivo
        /// </summary>
        /// <remarks>
        /// Obtém o Tipo de Arquivo com base na extensão do mesmo
        /// </remarks>
        /// <param name="File">Arquivo a ser aberto</param>
        void Interfaces.IOpenFile.OpenFile(String File)
		{
			// Recupera a extensão do arquivo
			var lsExtension = Path.GetExtension(File);
			// Define o tipo geral
			var lsType = "*/*";
			// Define o tipo específico com base na extensão
			switch (lsExtension.ToLower())
			{
				case ".txt":
					// Define o tipo de texto
					lsType = "text/plain";
					break;
				// The .docx and .xlsx extensions reuse the older Office types, so the viewer is
				// picked by those types.
				case ".doc":
				case ".docx":
					// Define o tipo de word
					lsType = "application/msword";
					break;
				case ".pdf":
					// Define o tipo de PDF
					lsType = "application/pdf";
					break;
				case ".xls":
				case ".xlsx":
					// Define o tipo de Excel
					lsType = "application/vnd.ms-excel";
					break;
				case ".jpg":
				case ".jpeg":
				case ".png":
					// Define o tipo de JPG
					lsType = "image/*";
					break;
				default:
					// Define o tipo como diponível para visualização
					lsType = "*/*";
					break;
			}
			// Chama o método de abertura do arquivo
			_OpenFile(File, lsType);
		}
		/// <inheritdoc />
		/// <summary>
		/// Método de abertura de arquivo
		/// </summary>
		/// <param name="File">Arquivo a ser aberto</param>
		/// <param name="Type">Tipo de arquivo padrão</param>
		void Interfaces.IOpenFile.OpenFile(String File, String Type)
		{
			// Chama o método de abertura do arquivo
			_OpenFile(File, Type);
		}
		/// <summary>
		/// Realiza a chamada da intent do Android
		/// </summary>
		/// <param name="File">Arquivo a ser aberto</param>
		/// <param name="Type">Tipo de arquivo padrão</param>
		private void _OpenFile(string File, String Type)
		{
			// Recupera a URI a partir dos parâmetros recebidos
			var lpUri = Android.Net.Uri.Parse(File);
			// Chama a chamada de visualização de arquivos
			var lpIntent = new Intent(Intent.ActionView);
			// Define as propriedades do intent de visualização do arquivo
			lpIntent.SetDataAndType(lpUri, Type);
			// Define as flags necessárias
			lpIntent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearWhenTaskReset);
			// Chama o inici do intent específico
			_context.StartActivity(lpIntent);
		}
		#endregion
	}
}
