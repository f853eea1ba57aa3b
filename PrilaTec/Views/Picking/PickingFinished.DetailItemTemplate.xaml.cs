/*
 * Builds, in code, a three-column row for a list of picking items: a status icon, a tappable
 * description and a status text. The icon and the text start with a default value in the LightGrey
 * colour. Data triggers bound to the row item's Status change their text and colour. Tapping the
 * description runs DefineQuantitiesCommand from the binding context of cvDataFinish, with the row
 * item as its parameter. Resources are looked up first in the view's own dictionary and then in
 * the application's.
 */
using PrilaTec;
using Midavo.Mobile.Extensions.Renders;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PrilaTec.Views.Picking
{
    public partial class PickingFinished : ContentView
    {
        private View LoadDetailItemTemplate()
        {
            // The first and last columns have fixed widths of 18 and 50 units, and the description
            // takes whatever width is left.
            var grid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(18) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(50) }
                }
            };

            var statusIcon = new Label
            {
                Text = "\uF251",
                TextColor = (Color)FindResource("LightGrey"),
                Style = (Style)FindResource("FontAwesome"),
                FontSize = (double)FindResource("BaseFontSize+")
            };
            Grid.SetColumn(statusIcon, 0);
            // When Status matches none of the three values, the default glyph and grey colour
            // stay. For example, Status "Lacking" switches the icon to the third glyph and the
            // Danger colour.
            statusIcon.Triggers.Add(CreateStatusTrigger("Partial", "\uF071", "Warning"));
            statusIcon.Triggers.Add(CreateStatusTrigger("Finished", "\uF00C", "Success"));
            statusIcon.Triggers.Add(CreateStatusTrigger("Lacking", "\uF474", "Danger"));
            grid.Children.Add(statusIcon);

            var description = new HyperlinkLabel
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = (double)FindResource("BaseFontSize-")
            };
            Grid.SetColumn(description, 1);
            description.SetBinding(Label.TextProperty, new Binding("Description"));
            // The command comes from cvDataFinish's context rather than from the row item, while
            // the "." binding below passes the row item itself.
            description.SetBinding(HyperlinkLabel.CommandProperty, new Binding("BindingContext.DefineQuantitiesCommand", source: cvDataFinish));
            description.SetBinding(HyperlinkLabel.CommandParameterProperty, new Binding("."));
            grid.Children.Add(description);

            var statusText = new Label
            {
                Text = "Pendente",
                TextColor = (Color)FindResource("LightGrey"),
                FontSize = (double)FindResource("BaseFontSize-"),
                HorizontalTextAlignment = TextAlignment.End
            };
            Grid.SetColumn(statusText, 2);
            statusText.Triggers.Add(CreateStatusTrigger("Partial", "Parcial", "Warning"));
            statusText.Triggers.Add(CreateStatusTrigger("Finished", "Finalizado", "Success"));
            statusText.Triggers.Add(CreateStatusTrigger("Lacking", "Em Falta", "Danger"));
            grid.Children.Add(statusText);

            return grid;
        }

        private DataTrigger CreateStatusTrigger(string status, string text, string colorKey)
        {
            // The trigger is typed for Label, so it fits both the icon and the status text, and
            // one Status value changes both of them together.
            var trigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("Status"),
                Value = status
            };
            trigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = text });
            // If colorKey is found in neither dictionary, the setter's value is null.
            trigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource(colorKey) });
            return trigger;
        }

        /// <summary>
        /// A key in the view's own Resources is used before the same key at application level. When
        /// neither dictionary has the key, null is returned.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            return null;
        }
    }
}
