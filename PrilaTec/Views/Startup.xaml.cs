/*
 * Xamarin.Forms page whose content comes entirely from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Startup : ContentPage
    {
        public Startup()
        {
            // Builds the XAML controls; named elements stay null until then.
            InitializeComponent();
        }
    }
}
