/*
 * Exposes three read-only string paths, for the pictures, downloads and documents directories.
 */
namespace Midavo.Mobile.Extensions.Services
{
    public interface IFilePaths
    {
        string DirectoryPictures { get; }
        string DirectoryDownloads { get; }
        string DirectoryDocuments { get; }
    }
}
