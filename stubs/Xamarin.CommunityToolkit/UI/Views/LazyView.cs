// Stand-in for Xamarin.CommunityToolkit's LazyView: creates its view the first time it is shown.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    /// <summary>
    /// Creates TView when first placed in a layout. The TabView places only the selected tab's
    /// content, so a tab's view is built when the tab first shows.
    /// </summary>
    public class LazyView<TView> : ContentView
        where TView : View, new()
    {
        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (Parent != null && Content == null)
                Content = new TView();
        }
    }
}
