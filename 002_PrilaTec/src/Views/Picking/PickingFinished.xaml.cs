using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views.Picking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickingFinished : ContentView
    {
        /// <summary>
        /// Code-behind only loads XAML; spinner, list and footer count come from bindings on
        /// IsBusySummary and ItemsSummary.
        /// </summary>
        public PickingFinished()
        {
            InitializeComponent();
        }
    }
}
