/*
 * Builds a Xamarin.Forms page whose controls come from its XAML, compiled at build time.
 */
#pragma warning disable CS0108
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Settings : ContentPage
    {
        public Settings()
        {
            // Creates the controls declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
