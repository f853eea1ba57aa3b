/*
 * Feeds barcode text into the entry's return command, whether typed or read by camera, then clears
 * and refocuses the entry for the next code. The reader button either scans with the camera and
 * raises completion, or only focuses the entry.
 */
using Prism.Services.Dialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views.MaterialRequest
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Main : ContentPage
    {
        protected IDialogService _dialogService;

        public Main(IDialogService dialogService)
        {
            InitializeComponent();
            _dialogService = dialogService;
        }

        void BarCodeInput_Completed(object sender, System.EventArgs e)
        {
            // Runs before clearing so the command receives the text.
            BarCodeInput?.ReturnCommand?.Execute(BarCodeInput.Text);
            BarCodeInput.Text = "";
            BarCodeInput.Focus();
        }

        async void BarCodeReader_Clicked(object sender, System.EventArgs e)
        {
            // Blocks a second tap while a scan is awaited.
            if (IsBusy) return;
            IsBusy = true;

            try
            {
                if (SharedClass.Settings.Application.UserCameraToScan)
                {
                    BarCodeInput.Text = await SharedClass.ReadBarCode(_dialogService);
                    // Routes scanned text through the same completion handler as typed input.
                    BarCodeInput.SendCompleted();
                }
                else
                    BarCodeInput.Focus();
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
