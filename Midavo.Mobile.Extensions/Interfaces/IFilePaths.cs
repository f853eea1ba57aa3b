namespace Midavo.Mobile.Extensions.Interfaces
{
    /// <summary>
    /// Supplies the folder paths for pictures, downloads and documents. They are getters only, so
    /// callers cannot reassign them.
    /// </summary>
    public interface IFilePaths
    {
        // The path to the directory holding pictures. This property is read-only.
        string DirectoryPictures { get; }

        // The path to the directory holding Downloads. This property is read-only.
        string DirectoryDownloads { get; }

        // The path to the directory holding Documents. This property is read-only.
        string DirectoryDocuments { get; }
    }
}
