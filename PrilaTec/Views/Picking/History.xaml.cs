/*
 * Code-behind for a page whose interface comes entirely from its build-time-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views.Picking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class History : ContentPage
    {
        public History()
        {
			// Builds the XAML-declared controls; named elements stay null until this runs.
			InitializeComponent();
        }
    }
}
