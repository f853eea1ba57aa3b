using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views.Picking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickingFinish : Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// Parameterless so XAML and the navigation container can construct it; the list gets its
        /// card template, built in code.
        /// </summary>
        public PickingFinish()
        {
            // Must run first; it builds the page, including cvData.
            InitializeComponent();
            cvData.ItemTemplate = new DataTemplate(CreatePickingItemView);
        }
    }
}
