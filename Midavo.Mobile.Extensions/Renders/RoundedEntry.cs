/*
 * Presets StandardEntry styling: white input, a 2-unit light gray border, corner radius 20, and
 * padding of 10 horizontally and 0 vertically.
 */
namespace Midavo.Mobile.Extensions.Renders
{
    using Xamarin.Forms;

    public class RoundedEntry : StandardEntry
    {
        public RoundedEntry()
        {
            Padding = new Thickness(10d, 0d);
            InputColor = Color.White;
            CornerRadius = 20;
            BorderThickness = 2;
            BorderColor = Color.LightGray;
        }
    }
}
