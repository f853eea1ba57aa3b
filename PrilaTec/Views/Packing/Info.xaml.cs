using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace PrilaTec.Views.Packing
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Info : ContentPage
	{
		public Info()
		{
			InitializeComponent();
		}

		private async void Button_Clicked(object sender, EventArgs e)
        {  
            try
            {
                // Returns null when the user cancels the capture; the Title only captions the camera
                // dialog. A refused permission or a device without a camera throws, shown here.
                await MediaPicker.CapturePhotoAsync(new MediaPickerOptions { Title = "Foto do Produto" });
            }
            catch (Exception ex)
            {
                await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(ex.Message);
            }
        }
    }
}
