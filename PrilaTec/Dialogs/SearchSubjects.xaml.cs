/*
 * Code-behind for a Frame whose XAML layout is compiled at build time.
 */
using Prism.Services.Dialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchSubjects : Frame
    {
        public SearchSubjects()
        {
            // Builds the elements declared in the paired XAML; without it the frame stays empty.
            InitializeComponent();
        }
    }
}
