using Android.OS;
using Midavo.Mobile.Extensions.Interfaces;
using static Android.OS.Environment;

namespace Midavo.Mobile.Extensions.Platforms.Droid.Services
{
    /// <inheritdoc />
    /// <summary>
    /// Interface de recuperação de locais padrão para arquivos do Android
    /// </summary>
    public class FilePaths : IFilePaths
    {
        /// <inheritdoc />
        /// <summary>
        /// Recupera o diretório de pasta de imagens
        /// </summary>
        string IFilePaths.DirectoryPictures => DirectoryPictures;
        /// <inheritdoc />
        /// <summary>
        /// Recupera o diretório de donwloads
        /// </summary>
        string IFilePaths.DirectoryDownloads => DirectoryDownloads;
        /// <inheritdoc />
        /// <summary>
        /// Recupera o diretório de documentos
        /// </summary>
        string IFilePaths.DirectoryDocuments => DirectoryDocuments;
    }
}
