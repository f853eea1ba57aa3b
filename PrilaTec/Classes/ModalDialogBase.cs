/*
 * Serves as a base view model for Prism dialogs. It routes the IDialogAware callbacks to the
 * overridable AllowClose, OnOpen and OnClose, and hands back a typed result through RequestClose.
 * A subclass calls CloseDialog with a value, and the dialog service receives that value under the
 * key "return".
 */
using System;
using Acr.UserDialogs;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace PrilaTec.Classes
{
    public abstract class ModalDialogBase<T> : BindableBase, IDialogAware
    {
        protected IUserDialogs Dialogs { get; }

        private bool _canNavigate = true;
        public bool CanNavigate
        {
            get { return _canNavigate; }
            set { SetProperty(ref _canNavigate, value); }
        }

        private string _Title = "";
        public string Title
        {
            get { return _Title; }
            set { SetProperty(ref _Title, value); }
        }

        private bool _IsBusy = false;
        public bool IsBusy
        {
            get { return _IsBusy; }
            set { SetProperty(ref _IsBusy, value); }
        }

        public ModalDialogBase()
        {
            // Takes the shared Acr.UserDialogs instance, so subclasses can show alerts and loading
            // indicators.
            Dialogs = UserDialogs.Instance;
        }

        public virtual bool AllowClose()
        {
            return true;
        }

        public virtual void OnClose() { }

        public virtual void OnOpen(IDialogParameters parameters) { }

        /// <summary>
        /// Closes with default(T), for example null for reference types or 0 for numbers.
        /// </summary>
        public void CloseDialog() { CloseDialog(default(T)); }

        public void CloseDialog(T ReturnValue)
        {
            IDialogParameters InputParameters = new DialogParameters
            {
                { "return", ReturnValue }
            };

            // RequestClose is null until a handler is attached, and calling it before then closes
            // nothing.
            RequestClose?.Invoke(InputParameters);
        }


        /// <summary>
        /// Implemented explicitly, so callers reach these callbacks only through the interface;
        /// subclasses override the virtual methods instead.
        /// </summary>
        bool IDialogAware.CanCloseDialog()
        {
            return AllowClose();
        }

        void IDialogAware.OnDialogClosed()
        {
            OnClose();
        }

        void IDialogAware.OnDialogOpened(IDialogParameters parameters)
        {
            OnOpen(parameters);
        }

        public event Action<IDialogParameters> RequestClose;
    }
}
