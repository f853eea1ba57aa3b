// Stand-in for Xamarin.CommunityToolkit's TabStripPlacement: where TabView puts its strip of tab
// buttons.
namespace Xamarin.CommunityToolkit.UI.Views
{
    public enum TabStripPlacement
    {
        Top,
        Bottom
    }
}
