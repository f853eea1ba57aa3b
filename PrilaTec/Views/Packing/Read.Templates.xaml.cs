/*
 * Builds in code the two templates for the rows shown through the element `cvData`: a group header
 * that shows sync state and can toggle expansion, and a card for each packing line. Every colour,
 * font family and style comes through `FindStaticResource`, which looks in the page's resources
 * first and then in the application's. Taps and the remove button bind their commands to
 * `cvData`'s `BindingContext` rather than to the row's own context. Each command parameter is
 * bound to ".", so the command receives the tapped group or item.
 */
using BarcodeScanner.Mobile;
using PrilaTec.ViewModels.Packing;
using Midavo.Mobile.Extensions.Interfaces;
using Prism.Commands;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views.Packing
{
    public partial class Read : ContentPage
    {
        private object FindStaticResource(string key)
        {
            // The page's own dictionary wins when both define the key. The fallback indexer throws
            // if the key is in neither dictionary, so every key used below must exist somewhere.
            return Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];
        }

        /// <summary>
        /// Builds the group header. Its binding context must expose `Key.Synced` and
        /// `Key.Expandaded`, because every binding here reads through `Key`.
        /// </summary>
        private object LoadSyncGroupTemplate()
        {
            var root = new StackLayout();

            var notSyncedLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5, 5, 5, 0)
            };
            // This row is bound to `Key.Synced` through the `NegateBoolean` converter, while the
            // synced row below binds to it directly. With a negating converter, exactly one of the
            // two rows is visible for any group.
            notSyncedLayout.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("Key.Synced", converter: (IValueConverter)FindStaticResource("NegateBoolean")));

            var warningIcon = new Label
            {
                Text = "\uF12A",
                FontFamily = (string)FindStaticResource("FontAwesomeSolid"),
                TextColor = (Color)FindStaticResource("Warning"),
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(warningIcon, 6);
            Grid.SetColumn(warningIcon, 3);
            notSyncedLayout.Children.Add(warningIcon);

            notSyncedLayout.Children.Add(new Label
            {
                Text = "Registos não sincronizados",
                TextColor = (Color)FindStaticResource("LightGrey"),
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalTextAlignment = TextAlignment.Center
            });

            root.Children.Add(notSyncedLayout);

            var syncedLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5, 5, 5, 0)
            };
            syncedLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("Key.Synced"));

            // Only the synced row gets this tap recognizer, so a group whose records are not
            // synced cannot be expanded or collapsed from its header.
            var expandCollapseTap = new TapGestureRecognizer();
            expandCollapseTap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.ExpandCollapseCommand", source: cvData));
            // The "." path passes the whole group object, not just its key, as the parameter to
            // `ExpandCollapseCommand`.
            expandCollapseTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            syncedLayout.GestureRecognizers.Add(expandCollapseTap);

            syncedLayout.Children.Add(new Label
            {
                Text = "\uF00C",
                FontFamily = (string)FindStaticResource("FontAwesomeSolid"),
                TextColor = (Color)FindStaticResource("Success"),
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                VerticalTextAlignment = TextAlignment.Center
            });

            syncedLayout.Children.Add(new Label
            {
                Text = "Registos sincronizados",
                TextColor = (Color)FindStaticResource("LightGrey"),
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            var expandIcon = new Label
            {
                Text = "\uF077",
                Margin = new Thickness(10, 0),
                FontFamily = (string)FindStaticResource("FontAwesomeSolid"),
                TextColor = (Color)FindStaticResource("Warning"),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                VerticalTextAlignment = TextAlignment.Center
            };

            // The glyph set at creation is the default. When `Key.Expandaded` matches "True", this
            // trigger replaces it with a second glyph, and it restores the default when the value
            // stops matching.
            var expandedTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("Key.Expandaded"),
                Value = "True"
            };
            expandedTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "\uF078" });
            expandIcon.Triggers.Add(expandedTrigger);

            syncedLayout.Children.Add(expandIcon);

            root.Children.Add(syncedLayout);

            return root;
        }

        /// <summary>
        /// Builds the row of a packing line in code: description with the remove button, product
        /// code with the packed and missing quantities, document and subject. Tapping the row opens
        /// the line's info.
        /// </summary>
        private object LoadItemTemplate()
        {
            // The micro size is computed once and shared by the product code label.
            double microSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));

            // There are two columns: a star column that takes the remaining width, and an auto
            // column sized to the button and quantities. Rows 0 to 2 are created implicitly by the
            // `Children.Add(view, column, row)` calls below.
            var grid = new Grid { RowSpacing = 5 };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var selectTap = new TapGestureRecognizer();
            selectTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectItemCommand", source: cvData));
            selectTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            // The recognizer sits on the whole grid, so a tap anywhere in the card sends the item
            // to `SelectItemCommand`.
            grid.GestureRecognizers.Add(selectTap);

            var description = new Label { FontAttributes = FontAttributes.Bold, LineBreakMode = LineBreakMode.TailTruncation };
            description.SetBinding(Label.TextProperty, "ProductDescription");
            grid.Children.Add(description, 0, 0);

            var removeButton = new ImageButton
            {
                Source = new FontImageSource
                {
                    FontFamily = (string)FindStaticResource("FontAwesomeSolid"),
                    Glyph = "\uF00D",
                    Color = (Color)FindStaticResource("Danger")
                },
                HeightRequest = 20,
                BackgroundColor = Color.Transparent
            };
            removeButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.RemoveItemCommand", source: cvData));
            removeButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));
            grid.Children.Add(removeButton, 1, 0);

            var productCode = new Label { TextColor = (Color)FindStaticResource("LightGrey"), FontSize = microSize };
            productCode.SetBinding(Label.TextProperty, "ProductFullCode");
            grid.Children.Add(productCode, 0, 1);

            // The " / " separator is passed in the icon slot, so it takes the icon style and
            // colour. For example, with `PackingQtd` 3 and `MissingQtd` 2, the label shows the
            // icon, "3", " / " and "2".
            grid.Children.Add(new Label { FormattedText = ItemText("\uF468 ", "PackingQtd", " / ", "MissingQtd") }, 1, 1);
            // This label is placed in column 0 only, so a long document or subject name is
            // truncated at the tail rather than running under the quantity column.
            grid.Children.Add(new Label { FormattedText = ItemText("\uF15B ", "MaskDoc", "  \uF007 ", "SubjectName"), LineBreakMode = LineBreakMode.TailTruncation }, 0, 2);

            // The grid is wrapped in a `PancakeView` with a white background and 5-unit corner
            // radius, inside a `Frame` whose 8-unit padding spaces the cards apart.
            return new Frame
            {
                Padding = new Thickness(8),
                Content = new Xamarin.Forms.PancakeView.PancakeView
                {
                    BackgroundColor = Color.White,
                    CornerRadius = new CornerRadius(5),
                    Padding = new Thickness(10),
                    Content = grid
                }
            };
        }

        /// <summary>
        /// Two icon and value pairs in the light grey micro font, the icons in FontAwesome.
        /// </summary>
        private FormattedString ItemText(string icon1, string path1, string icon2, string path2)
        {
            var text = new FormattedString();
            // The tuple array keeps the spans in order: icon1, value1, icon2, value2. That gives
            // four spans in total.
            foreach (var (icon, path) in new[] { (icon1, path1), (icon2, path2) })
            {
                // Icon spans hold fixed text. Only the value spans below are data-bound.
                text.Spans.Add(new Span { Text = icon, Style = (Style)FindStaticResource("FontAwesomeSpan"), TextColor = (Color)FindStaticResource("Info") });
                var value = new Span { TextColor = (Color)FindStaticResource("LightGrey"), FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)) };
                // The path is resolved against the span's inherited binding context, which is the
                // row's item, so `path1` and `path2` must be property names on that item.
                value.SetBinding(Span.TextProperty, path);
                text.Spans.Add(value);
            }
            return text;
        }
        
    }
}
