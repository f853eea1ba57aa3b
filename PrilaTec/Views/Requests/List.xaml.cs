/*
 * Turns a typed or camera-scanned barcode into a call on the bound view model's
 * ReadBarCodeCommand. Both paths end in the entry's Completed handler, which passes the text on,
 * clears the entry and refocuses it.
 */
using Prism.Services.Dialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Midavo.Mobile.Extensions.Renders;
using System;
using PrilaTec.Classes;

namespace PrilaTec.Views.Requests
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class List : ContentPage
    {
        protected IDialogService _dialogService;
        /// <summary>
        /// This is null when the binding context is another type, and the Completed handler then
        /// does nothing.
        /// </summary>
        protected ViewModels.Requests.List _Context;

        public List(IDialogService dialogService)
        {
            InitializeComponent();

            _dialogService = dialogService;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            _Context = BindingContext as ViewModels.Requests.List;
        }

        void BarCodeInput_Completed(object sender, System.EventArgs e)
        {
            _Context?.ReadBarCodeCommand?.Execute(BarCodeInput.Text);

            BarCodeInput.Text = "";
            BarCodeInput.Focus();
        }

        async void BarCodeReader_Clicked(object sender, System.EventArgs e)
        {
            // IsBusy stops a second tap from starting another scan while one is awaited.
            if (IsBusy)
                return;
            try
            {
                IsBusy = true;
                if (SharedClass.Settings.Application.UserCameraToScan == true)
                {
                    BarCodeInput.Text = await SharedClass.ReadBarCode(_dialogService);
                    // SendCompleted raises Completed, so scanned text takes the same path as typed
                    // text.
                    BarCodeInput.SendCompleted();
                }
                else
                {
                    // With the camera off, focusing the entry lets the keyboard or a hardware
                    // scanner supply the code.
                    BarCodeInput.Focus();
                }
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
