/*
 * Builds the product search dialog's list item template in code rather than XAML. Each item is a
 * padded card holding a three-column grid: code and active status on top, the name across the full
 * width, then location, barcode and stock, each preceded by an icon glyph. Tapping an item sends
 * the item to SelectCommand on the BindingContext of cvDados. Colours and styles come from
 * FindResource, which checks the dialog's resources before the application's, and text sizes use
 * the platform's micro size.
 */
using Midavo.Mobile.Extensions;
using System;
using Xamarin.CommunityToolkit.Markup;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

using static Xamarin.CommunityToolkit.Markup.GridRowsColumns;

namespace PrilaTec.Dialogs
{
    [XamlFilePath("Dialogs\\SearchProducts.xaml")]
    public partial class SearchProducts : Frame
    {
        /// <summary>
        /// Called once per template instantiation, so every item gets its own fresh tree of
        /// StackLayout, Frame and Grid; nothing is shared between items except resources.
        /// </summary>
        private object LoadDataTemplate()
        {
            var layout = new StackLayout { Padding = new Thickness(5, 3) };

            var card = new Frame
            {
                HasShadow = true,
                CornerRadius = 10,
                Padding = new Thickness(5),
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Only a Selected state is defined, so the card turns red when the visual state
            // manager moves it into Selected.
            var selected = new VisualState { Name = "Selected" };
            selected.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Red });
            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            commonStates.States.Add(selected);
            VisualStateManager.GetVisualStateGroups(card).Add(commonStates);

            var grid = new Grid
            {
                ColumnDefinitions = Columns.Define(Star, Star, Star),
                Padding = new Thickness(5)
            };

            var tap = new TapGestureRecognizer();
            // The source is cvDados, so the path climbs to that element's BindingContext instead
            // of the item's own context, where SelectCommand would not be found.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectCommand", source: cvDados));
            // The path "." passes the bound item itself as the command parameter.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            grid.GestureRecognizers.Add(tap);

            var code = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = MicroSize(typeof(Label))
            };
            // No row or column is set, so the code label sits at row 0, column 0.
            code.SetBinding(Label.TextProperty, "FullCode");
            grid.Children.Add(code);

            var status = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                FontSize = MicroSize(typeof(Label))
            };
            // The triggers below override this bound text and its colour with a fixed label for
            // each of the two Active values they test.
            status.SetBinding(Label.TextProperty, "Active");
            Grid.SetColumn(status, 2);

            var activeTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("Active"), Value = "true" };
            // Both brushes are resource lookups, so theme resources decide the colours without
            // changes here.
            activeTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("Success") });
            activeTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "Ativo" });
            status.Triggers.Add(activeTrigger);

            var inactiveTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("Active"), Value = "false" };
            inactiveTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("Danger") });
            inactiveTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "Inativo" });
            status.Triggers.Add(inactiveTrigger);
            grid.Children.Add(status);

            var name = new Label
            {
                FontSize = MicroSize(typeof(Label)),
                LineBreakMode = LineBreakMode.TailTruncation
            };
            name.SetBinding(Label.TextProperty, "Name");
            // Spanning all three columns gives long names the full card width before tail
            // truncation.
            Grid.SetRow(name, 1);
            Grid.SetColumnSpan(name, 3);
            grid.Children.Add(name);

            var location = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = MicroSize(typeof(Label))
            };
            Grid.SetRow(location, 2);
            Grid.SetColumn(location, 0);
            var locationText = new FormattedString();
            // Each cell in row 2 is one label made of an icon span followed by a bound value span;
            // the trailing space separates the glyph from the value.
            locationText.Spans.Add(IconSpan("\uF3C5 "));
            locationText.Spans.Add(ValueSpan("Location"));
            location.FormattedText = locationText;
            grid.Children.Add(location);

            var barCode = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = MicroSize(typeof(Label))
            };
            Grid.SetRow(barCode, 2);
            Grid.SetColumn(barCode, 1);
            Grid.SetColumnSpan(barCode, 1);
            var barCodeText = new FormattedString();
            barCodeText.Spans.Add(IconSpan("\uF02A "));
            barCodeText.Spans.Add(ValueSpan("BarCode"));
            barCode.FormattedText = barCodeText;
            grid.Children.Add(barCode);

            var stock = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(stock, 2);
            Grid.SetColumn(stock, 2);
            var stockText = new FormattedString();
            stockText.Spans.Add(IconSpan("\uF1B3 "));
            stockText.Spans.Add(ValueSpan("Stock"));
            stock.FormattedText = stockText;
            grid.Children.Add(stock);

            card.Content = grid;
            layout.Children.Add(card);
            return layout;
        }

        private Span IconSpan(string icon)
        {
            // The casts throw if the resource exists but holds another type.
            return new Span
            {
                Text = icon,
                TextColor = (Color)FindResource("LightGrey"),
                Style = (Style)FindResource("FontAwesomeSpan"),
                FontSize = MicroSize(typeof(Span))
            };
        }

        private Span ValueSpan(string path)
        {
            var span = new Span
            {
                TextColor = (Color)FindResource("LightGrey"),
                FontSize = MicroSize(typeof(Span))
            };
            // The binding resolves against the span's inherited BindingContext, which is the list
            // item.
            span.SetBinding(Span.TextProperty, path);
            return span;
        }

        /// <summary>
        /// Resources on the dialog win over application resources with the same key; a key missing
        /// from both makes the application indexer throw.
        /// </summary>
        private object FindResource(string key)
            => Resources != null && Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];

        /// <summary>
        /// Device.GetNamedSize maps Micro to a platform-specific size for the given element type,
        /// so the number differs between platforms.
        /// </summary>
        private static double MicroSize(Type type) => Device.GetNamedSize(NamedSize.Micro, type);
    }
}
