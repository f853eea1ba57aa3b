// Stand-in for the Android print service (IPrintService): each job is written as a file into the
// Prints folder beside the app data, and its path is printed.
using System;
using System.IO;
using System.Threading.Tasks;
using Midavo.Mobile.Extensions.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FormsHost
{
    /// <summary>
    /// A printer that writes files.
    /// </summary>
    public class PrintService : IPrintService
    {
        /// <summary>
        /// The folder the jobs are written to.
        /// </summary>
        public static string Folder => Path.Combine(FileSystem.AppDataDirectory, "Prints");

        public bool AllowPrint => true;

        public Task PrintHTML(string HTML) => PrintHTML(HTML, "PrilaTec");

        public Task PrintHTML(string HTML, string JobName) => Save(JobName, ".html", path => File.WriteAllText(path, HTML));

        public Task PrintURL(Uri URL) => PrintURL(URL, "PrilaTec");

        public Task PrintURL(Uri URL, string JobName) => Save(JobName, ".url", path => File.WriteAllText(path, URL.ToString()));

        public Task Print(WebView viewToPrint) => Print(viewToPrint, "PrilaTec");

        public Task Print(WebView viewToPrint, string JobName)
        {
            return viewToPrint.Source is HtmlWebViewSource html
                ? PrintHTML(html.Html, JobName)
                : PrintURL(new Uri(((UrlWebViewSource)viewToPrint.Source).Url), JobName);
        }

        public Task PrintFile(FileInfo File) => Save(Path.GetFileNameWithoutExtension(File.Name), File.Extension, path => File.CopyTo(path));

        public Task PrintImage(FileInfo Img) => PrintFile(Img);

        static Task Save(string jobName, string extension, Action<string> write)
        {
            Directory.CreateDirectory(Folder);
            var path = Path.Combine(Folder, $"{jobName}-{DateTime.Now:yyyyMMdd-HHmmss-fff}{extension}");
            write(path);
            Console.WriteLine("printed: " + path);
            return Task.CompletedTask;
        }
    }
}
