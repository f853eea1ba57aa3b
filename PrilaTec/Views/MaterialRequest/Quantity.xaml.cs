/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views.MaterialRequest
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Quantity : ContentPage
    {
        public Quantity ()
        {
            // Builds the XAML controls; named elements stay null until this runs.
            InitializeComponent ();
        }
    }
}
