/*
 * Takes barcodes typed into an entry or read by camera; completed text goes to the entry's return
 * command, after which the field is cleared and refocused for the next code.
 */
using Prism.Services.Dialogs;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views.Picking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Load : ContentPage
    {
        protected IDialogService _dialogService;

        public Load(IDialogService dialogService)
        {
            InitializeComponent();
            _dialogService = dialogService;
        }

        private void BarCodeInput_Completed(object sender, EventArgs e)
        {
            BarCodeInput?.ReturnCommand?.Execute(BarCodeInput.Text);
            BarCodeInput.Text = "";
            BarCodeInput.Focus();
        }
        async void BarCodeReader_Clicked(System.Object sender, System.EventArgs e)
        {
            // Stops a second tap from starting another camera read while one is still awaited; the
            // finally block resets the flag even if the read throws.
            if (IsBusy) return;
            try
            {
                IsBusy = true;
                if (SharedClass.Settings.Application.UserCameraToScan)
                {
                    BarCodeInput.Text = await SharedClass.ReadBarCode(_dialogService);
                    // Raises Completed as typing would, so camera input follows the same path.
                    BarCodeInput.SendCompleted();
                }
                else
                    BarCodeInput.Focus();
            }
            finally
            {
                this.IsBusy = false;
            }
        }
    }
}
