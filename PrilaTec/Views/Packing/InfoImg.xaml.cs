/*
 * Xamarin.Forms page whose content is built from its XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views.Packing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoImg : ContentPage
    {
        public InfoImg()
        {
            // Creates the XAML-defined controls; anything touching them must come after this call.
            InitializeComponent();
        }
    }
}
