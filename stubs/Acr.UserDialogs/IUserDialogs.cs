// Stand-in for Acr.UserDialogs: the dialog calls the app makes, shown here as Xamarin.Forms pages.
using System;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    /// <summary>
    /// Alerts, confirms and loading indicators.
    /// </summary>
    public interface IUserDialogs
    {
        void Alert(string message);

        Task AlertAsync(string message, string title = null);

        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null);

        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
    }

    /// <summary>
    /// How the screen behind a loading indicator is masked; kept only as a parameter type here.
    /// </summary>
    public enum MaskType
    {
        Black,
        Gradient,
        Clear,
        None
    }
}
