/*
 * Static facade over the platform IPrintService, which is resolved through DependencyService on
 * first use and cached. Each method passes HTML, a URL, a WebView, a file or an image on to that
 * service.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Midavo.Mobile.Extensions.Interfaces;
using Xamarin.Forms;

namespace Midavo.Mobile.Extensions.Services
{
    public static class PrintService
    {
        private static IPrintService _service;
        private static IPrintService Service => _service ?? (_service = DependencyService.Get<IPrintService>());

        /// <summary>
        /// False when no implementation is registered.
        /// </summary>
        public static bool AllowPrint => Service?.AllowPrint ?? false;

        public static Task PrintHTML(string HTML)
        {
            // Without a registered service, this method and the other print methods return null
            // instead of a Task, so callers check AllowPrint or the result before awaiting.
            return Service?.PrintHTML(HTML);
        }

        public static Task PrintHTML(string HTML, string JobName)
        {
            return Service?.PrintHTML(HTML, JobName);
        }

        public static Task PrintURL(Uri URL)
        {
            return Service?.PrintURL(URL);
        }

        public static Task PrintURL(Uri URL, string JobName)
        {
            return Service?.PrintURL(URL, JobName);
        }

        public static Task Print(WebView viewToPrint)
        {
            return Service?.Print(viewToPrint);
        }

        public static Task Print(WebView viewToPrint, string JobName)
        {
            return Service?.Print(viewToPrint, JobName);
        }

        public static Task PrintFile(FileInfo File)
        {
            return Service?.PrintFile(File);
        }

        public static Task PrintImage(FileInfo Img)
        {
            return Service?.PrintImage(Img);
        }
    }
}
