/*
 * Modal alert or confirmation dialog: opening sets the title, the message and whether to show a
 * confirm button from string parameters. Close shuts the dialog without a result, while Ok shuts
 * it returning true.
 */
using PrilaTec.Classes;
using PrilaTec.Dialogs.ViewModels;
using Prism.Commands;
using Prism.Services.Dialogs;

namespace PrilaTec.Dialogs.ViewModels
{
    public class Warning : ModalDialogBase<bool>
    {
        public DelegateCommand CloseCommand { get; private set; }
        public DelegateCommand OkCommand { get; private set; }

        private string _Message;
        public string Message
        {
            get => _Message;
            set => SetProperty(ref _Message, value);
        }

        private bool _ShowConfirm;
        public bool ShowConfirm
        {
            get => _ShowConfirm;
            private set => SetProperty(ref _ShowConfirm, value);
        }

        public Warning()
        {
            this.CloseCommand = new DelegateCommand(() => CloseDialog()).ObservesCanExecute(() => CanNavigate);
            this.OkCommand = new DelegateCommand(() => CloseDialog(true)).ObservesCanExecute(() => CanNavigate);
        }

        public override void OnOpen(IDialogParameters parameters)
        {
            parameters.TryGetValue("title", out string lsTitle);
            parameters.TryGetValue("message", out string lsMessage);
            parameters.TryGetValue("confirm", out string lsConfirm);

            // confirm arrives as text, and anything bool.TryParse rejects leaves lbConfirm false;
            // for example "yes" keeps ShowConfirm false, while "True" sets it.
            bool.TryParse(lsConfirm, out bool lbConfirm);

            // A missing or empty title falls back to the default heading "Aviso".
            this.Title = string.IsNullOrEmpty(lsTitle) ? "Aviso" : lsTitle;
            // Turns the \n\r pairs that callers put in messages into HTML line breaks, so "A\n\rB"
            // becomes "A<br />B".
            this.Message = (lsMessage).Replace("\n\r", "<br />");
            this.ShowConfirm = lbConfirm;
        }
    }
}
