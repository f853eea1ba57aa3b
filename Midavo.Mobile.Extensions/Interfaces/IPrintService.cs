/*
 * Declares asynchronous printing of HTML text, URLs, Xamarin.Forms WebViews, files and images,
 * plus a read-only AllowPrint flag; the HTML, URL and WebView overloads also take a job name.
 */
using System.Threading.Tasks;
using System;
using System.IO;
using Xamarin.Forms;

namespace Midavo.Mobile.Extensions.Interfaces
{
    public interface IPrintService
    {
        bool AllowPrint { get; }

        Task PrintHTML(string HTML);

        Task PrintHTML(string HTML, string JobName);

        Task PrintURL(Uri URL);

        Task PrintURL(Uri URL, string JobName);

        Task Print(WebView viewToPrint);
        Task Print(WebView viewToPrint, string JobName);

        Task PrintFile(FileInfo File);

        Task PrintImage(FileInfo Img);
    }
}
