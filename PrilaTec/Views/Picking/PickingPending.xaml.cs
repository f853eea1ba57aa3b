/*
 * Code-behind for a Xamarin.Forms view whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views.Picking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickingPending : ContentView
    {
        public PickingPending()
        {
            // Loads the XAML-defined content into this view.
            InitializeComponent();
        }
    }
}
