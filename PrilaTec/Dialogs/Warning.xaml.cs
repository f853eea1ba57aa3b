/*
 * Code-behind for a view whose XAML is compiled at build time; the constructor builds the markup.
 */
using Xamarin.Forms.Xaml;

namespace PrilaTec.Dialogs
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class Warning
    {
        public Warning ()
        {
            InitializeComponent ();
        }
    }
}
