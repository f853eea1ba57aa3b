using PrilaTec.api.fact;
using PrilaTec.Common;
using Midavo.Extensions;
using Midavo.Mobile.Extensions;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using static Midavo.Mobile.Extensions.MobileTarget;
using PrilaTec.Services;

namespace PrilaTec.Views.Picking
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PickingFinish : ContentPage
	{
	    /// <summary>
	    /// Code-behind for the picking finish page; the layout is compiled from XAML, so this class
	    /// only loads it.
	    /// </summary>
	    public PickingFinish ()
		{

			// Must run first in the constructor, since the named XAML elements are null until it
			// has built them.
			InitializeComponent ();

            
		}

	}
}
