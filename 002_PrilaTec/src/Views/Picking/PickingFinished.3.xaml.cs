using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views.Picking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickingFinished : ContentView
    {
        /// <summary>
        /// Loads the precompiled XAML layout; named elements are null before this call.
        /// </summary>
        public PickingFinished()
        {
            InitializeComponent();
        }
    }
}
