/*
 * Code-behind for a Frame whose layout comes from compiled XAML markup.
 */
using Prism.Services.Dialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestsAdd : Frame
    {
        public RequestsAdd()
        {
            // Builds the elements declared in the XAML; named elements are unset before this call.
            InitializeComponent();
        }
    }
}
