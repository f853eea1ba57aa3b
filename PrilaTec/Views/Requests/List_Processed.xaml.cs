/*
 * Backs a Xamarin.Forms content view whose layout is defined in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views.Requests
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class List_Processed : ContentView
    {
        public List_Processed()
        {
            // Builds the controls declared in the XAML.
            InitializeComponent();
        }
    }
}
