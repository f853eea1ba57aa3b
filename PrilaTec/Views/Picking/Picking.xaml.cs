/*
 * Handles barcode entry on a picking page. Text entered in BarCodeInput, whether typed or read by
 * camera, goes to the entry's ReturnCommand through BarCodeInput_Completed, which then clears and
 * refocuses the field. The scan button either reads with the camera or just focuses the field for
 * typing.
 */
using Acr.UserDialogs;
using PrilaTec.Classes;
using PrilaTec.ViewModels;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views.Picking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Picking : ContentPage
    {
		
		/// <summary>
		/// Set only by the second constructor; the parameterless one leaves it null.
		/// </summary>
		protected IDialogService _dialogService;
        public Picking ()
        {
            InitializeComponent();
        }

        public Picking( IDialogService dialogService)
        {
            InitializeComponent();
            _dialogService = dialogService;
        }

        private void BarCodeInput_Completed(object sender, EventArgs e)
        {
            BarCodeInput?.ReturnCommand?.Execute(BarCodeInput.Text);

            // The command has already received the text, so clearing here readies the field for
            // the next code.
            BarCodeInput.Text = "";
            BarCodeInput.Focus();
        }

        private async void BarCodeRead_Clicked(object sender, EventArgs e)
        {
            // IsBusy blocks a second tap while the camera read is still awaited; the finally block
            // resets it even if the read throws.
            if (IsBusy)
            {
                return;
            }

            try
            {
                IsBusy = true;

                if (SharedClass.Settings.Application.UserCameraToScan)
                {
                    BarCodeInput.Text = await SharedClass.ReadBarCode(_dialogService);
                    // Raising Completed routes the camera result through BarCodeInput_Completed,
                    // so it is handled like typed input.
                    BarCodeInput.SendCompleted();
                    return;
                }

                BarCodeInput.Focus();
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
