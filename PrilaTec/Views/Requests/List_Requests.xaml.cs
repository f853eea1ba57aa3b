/*
 * Code-behind for a XAML-compiled content view whose constructor just loads the markup.
 */
using PrilaTec.ViewModels.Requests;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views.Requests
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class List_Requests : ContentView
    {
        public List_Requests()
        {
            // Named XAML elements stay null until this call builds them.
            InitializeComponent();
        }
    }
}
