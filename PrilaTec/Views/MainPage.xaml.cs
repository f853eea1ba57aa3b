/*
 * Page code-behind whose layout and content come entirely from XAML.
 */
using PrilaTec.Classes;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PrilaTec.Views
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            // Builds the XAML-defined elements; they are null before this call.
            InitializeComponent();
        }
    }
}
