/*
 * Frame-derived view whose paired XAML is compiled at build time and loaded on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace PrilaTec.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BarCodeReader : Frame
    {
        public BarCodeReader()
        {
            // Builds the XAML-declared children; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
