/*
 * Code-behind for a Frame whose content comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchSeries : Frame
    {
        public SearchSeries()
        {
            // Builds the XAML-defined children; without this call the frame stays empty.
            InitializeComponent();
        }
    }
}
