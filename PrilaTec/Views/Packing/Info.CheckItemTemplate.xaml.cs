/*
 * Builds a reusable list-row template that shows each bound item as a checkbox followed by a label
 * with the item's text, laid out side by side.
 */
using Midavo.Mobile.Extensions;

using Xamarin.Forms;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Essentials;

namespace PrilaTec.Views.Packing
{
    public partial class Info : Xamarin.Forms.ContentPage
    {
        private static DataTemplate CreateCheckItemTemplate()
        {
            // The lambda runs once for each row the template creates, so no row shares controls
            // with another.
            return new DataTemplate(() =>
            {
                var checkBox = new CheckBox();

                var label = new Label
                {
                    VerticalOptions = LayoutOptions.Center
                };
                // The "." path binds to the item itself, so the label shows the item's string
                // form.
                label.SetBinding(Label.TextProperty, ".");

                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                layout.Children.Add(checkBox);
                layout.Children.Add(label);

                return layout;
            });
        }
    }
}
