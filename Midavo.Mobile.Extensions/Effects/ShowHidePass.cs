/*
 * Routing effect resolved by the name "MDI.ShowHidePass"; it carries entry text and an icon color
 * that defaults to white.
 */
using Xamarin.Forms;

namespace Midavo.Mobile.Extensions.Effects
{
    public class ShowHidePass : RoutingEffect
    {
        public string EntryText { get; set; }

        public Color IconColor { get; set; } = Color.White;

        public ShowHidePass() : base("MDI.ShowHidePass")
        {
        }
    }
}
