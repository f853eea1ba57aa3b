// Stand-in for Prism.Services.Dialogs' types: the dialog service, what a dialog's view model
// implements, and the parameters and result handed in and out.
using System;
using Prism.Navigation;

namespace Prism.Services.Dialogs
{
    public interface IDialogService
    {
        /// <summary>
        /// Shows the dialog registered under name; callback gets the result when it closes, or the
        /// exception when it could not be shown.
        /// </summary>
        void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback);
    }

    /// <summary>
    /// A dialog's view model.
    /// </summary>
    public interface IDialogAware
    {
        /// <summary>
        /// Asked on each RequestClose; false keeps the dialog open.
        /// </summary>
        bool CanCloseDialog();

        void OnDialogClosed();

        void OnDialogOpened(IDialogParameters parameters);

        /// <summary>
        /// Raised by the view model to close, with the parameters for the result.
        /// </summary>
        event Action<IDialogParameters> RequestClose;
    }

    public interface IDialogParameters
    {
        T GetValue<T>(string key);
        bool TryGetValue<T>(string key, out T value);
    }

    public class DialogParameters : ParametersBase, IDialogParameters
    {
    }

    public interface IDialogResult
    {
        Exception Exception { get; }
        IDialogParameters Parameters { get; }
    }

    internal class DialogResult : IDialogResult
    {
        public Exception Exception { get; set; }
        public IDialogParameters Parameters { get; set; }
    }
}
