/*
 * Code-behind for a barcode entry page: a code typed into the entry, or read by the camera, is
 * passed to the entry's ReturnCommand, then the entry is cleared and refocused. The button either
 * fills the entry from the camera reader or just focuses the entry, depending on a settings flag.
 */
using Prism.Services.Dialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views.Packing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Read : ContentPage
    {
        protected IDialogService _dialogService;

        public Read(IDialogService dialogService)
        {
            InitializeComponent();
            _dialogService = dialogService;
        }

        #region Private Methods

        private void BarCodeInput_Completed(object sender, System.EventArgs e)
        {
            // The command gets the text before it is cleared below, so the clear must stay after
            // this call.
            BarCodeInput?.ReturnCommand?.Execute(BarCodeInput.Text);
            BarCodeInput.Text = "";
            BarCodeInput.Focus();
        }

        private async void BarCodeReader_Clicked(object sender, System.EventArgs e)
        {
            // IsBusy stops a second tap from starting another read while the camera read is still
            // awaited.
            if (IsBusy)
                return;

            try
            {
                IsBusy = true;
                if (SharedClass.Settings.Application.UserCameraToScan)
                {
                    BarCodeInput.Text = await SharedClass.ReadBarCode(_dialogService);
                    // Raising the entry's Completed event sends the camera result through the same
                    // completion path as typed input.
                    BarCodeInput.SendCompleted();
                }
                else
                    BarCodeInput.Focus();
            }
            finally
            {
                // Resetting in finally re-enables the button even if the read throws.
                IsBusy = false;
            }
        }

        #endregion
    }
}
