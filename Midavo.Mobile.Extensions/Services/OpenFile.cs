/*
 * Static entry point that passes file-open requests to the platform IOpenFile implementation found
 * through DependencyService.
 */
using Midavo.Mobile.Extensions.Interfaces;
using Xamarin.Forms;

namespace Midavo.Mobile.Extensions.Services
{
    public class OpenFile 
    {
        private static IOpenFile _service;
        /// <summary>
        /// Resolved on first use and cached; while no implementation is registered, the lookup runs
        /// again on each call and Open does nothing.
        /// </summary>
        private static IOpenFile Service => _service ?? (_service = DependencyService.Get<IOpenFile>());

        public static void Open(string File)
        {
            Service?.OpenFile(File);
        }

        public static void Open(string File, string Type)
        {
            Service?.OpenFile(File, Type);
        }
    }
}
