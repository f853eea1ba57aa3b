/*
 * Code-behind for a Frame whose content comes from XAML compiled at build time.
 */
using Forms = Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPicking : Forms.Frame
    {
        public SearchPicking()
        {
            // Builds the elements declared in the XAML for this Frame.
            InitializeComponent();
        }
    }
}
