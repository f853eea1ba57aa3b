/*
 * A Frame view whose constructor builds its content from XAML markup.
 */
using Xamarin.Forms;

namespace PrilaTec.Dialogs
{
    public partial class Companies : Frame
    {
        public Companies()
        {
            // Without this call, the frame's declared child elements are never created.
            InitializeComponent();
        }
    }
}
