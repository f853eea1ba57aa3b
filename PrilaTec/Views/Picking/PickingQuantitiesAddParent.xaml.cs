/*
 * A Xamarin.Forms page whose content comes entirely from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views.Picking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickingQuantitiesAddParent : ContentPage
    {
        public PickingQuantitiesAddParent()
        {
            // Loads the controls declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
