/*
 * Code-behind for a Frame view whose content comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views.Packing
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SyncResult : Frame
    {
		public SyncResult ()
		{
			InitializeComponent ();
		}
	}
}
