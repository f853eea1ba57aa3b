using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views.Picking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickingFinished : ContentView
    {
        /// <summary>
        /// Loads the XAML and gives the list its card template, built in code; spinner, list and
        /// footer count come from bindings on IsBusySummary and ItemsSummary.
        /// </summary>
        public PickingFinished()
        {
            InitializeComponent();
            cvDataFinish.ItemTemplate = new DataTemplate(LoadFinishedItemTemplate);
        }
    }
}
