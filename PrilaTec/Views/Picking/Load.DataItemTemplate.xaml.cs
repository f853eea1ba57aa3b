/*
 * Builds, in code, the view shown for each item of the Load page's data list: a white rounded card
 * inside a frame, holding a four-row, four-column grid whose labels bind to the item's Status,
 * Description, ProductFullCode, Quantity, DocMask, SubjectName, TotalFinished and Total.
 * LoadDataTemplate creates a new view tree on each call and relies on four static helpers.
 * StatusTrigger maps the bound Status to colours and badge text, IconSpan and ValueSpan build the
 * icon-plus-value text pieces, and Resource looks up colours, fonts and styles in the application
 * resources. The only shared state is root, which must be set before LoadDataTemplate runs because
 * the remove button's binding source is read from it while the tree is built.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views.Picking
{
    public partial class Load : ContentPage
    {
        private sealed partial class DataItemTemplate
        {
            /// <summary>
            /// Owning page. Only FindDataView reads it, during a build, so changing it later does
            /// not affect the command binding of trees already built.
            /// </summary>
            internal Load root;

            /// <summary>
            /// Nothing here sets a binding context, so every path below except the remove command
            /// resolves against the item that the host assigns to the returned frame.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Computed once per build and reused by the status label and every span, so they
                // all share one platform-dependent size.
                double microSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));

                var frame = new Frame { Padding = new Thickness(0) };

                // The colour is set through its bindable property before ProvideValue turns the
                // extension into the value assigned to the card's Shadow.
                var shadow = new ShadowMarkupExtension { Offset = new Point(1, 1) };
                shadow.SetValue(ShadowMarkupExtension.ColorProperty, Color.Red);

                var card = new PancakeView
                {
                    BackgroundColor = Color.White,
                    Margin = new Thickness(10),
                    Shadow = shadow.ProvideValue(null),
                    CornerRadius = new CornerRadius(10),
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                // The rows add up to 30+20+15+30 = 95 units of height. The columns are a 5-wide
                // strip, a star column that takes the rest, and two 80-wide columns; in a 300-wide
                // grid the star column gets 300-5-80-80 = 135.
                var grid = new Grid { RowSpacing = 0 };
                grid.RowDefinitions.Add(new RowDefinition { Height = 30 });
                grid.RowDefinitions.Add(new RowDefinition { Height = 20 });
                grid.RowDefinitions.Add(new RowDefinition { Height = 15 });
                grid.RowDefinitions.Add(new RowDefinition { Height = 30 });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 5 });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 80 });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 80 });

                // Status bar on the left edge of the card
                var statusBar = new BoxView { BackgroundColor = Resource<Color>("LightGrey") };
                Grid.SetRow(statusBar, 0);
                Grid.SetColumn(statusBar, 0);
                // Spanning all four rows makes the strip run the full height of the grid in column
                // 0.
                Grid.SetRowSpan(statusBar, 4);
                // Each trigger applies only while Status equals its string; any other value leaves
                // the LightGrey set in the initializer, which is also the Pending colour.
                statusBar.Triggers.Add(StatusTrigger(typeof(BoxView), "Pending", VisualElement.BackgroundColorProperty, Resource<Color>("LightGrey")));
                statusBar.Triggers.Add(StatusTrigger(typeof(BoxView), "Partial", VisualElement.BackgroundColorProperty, Resource<Color>("Warning")));
                statusBar.Triggers.Add(StatusTrigger(typeof(BoxView), "Ready", VisualElement.BackgroundColorProperty, Resource<Color>("Success")));
                grid.Children.Add(statusBar);

                // Status badge
                var badge = new PancakeView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 25,
                    Margin = new Thickness(10, 0),
                    BackgroundColor = Resource<Color>("Accent"),
                    CornerRadius = new CornerRadius(25)
                };
                Grid.SetRow(badge, 1);
                Grid.SetColumn(badge, 3);
                Grid.SetColumnSpan(badge, 1);
                // The badge covers rows 1 and 2, which are 20+15 = 35 high. Its 25 height request
                // with Center alignment leaves 5 above and 5 below.
                Grid.SetRowSpan(badge, 2);
                // When Status matches none of these triggers, the badge keeps the Accent colour
                // instead of a status colour.
                badge.Triggers.Add(StatusTrigger(typeof(PancakeView), "Pending", VisualElement.BackgroundColorProperty, Resource<Color>("LightGrey")));
                badge.Triggers.Add(StatusTrigger(typeof(PancakeView), "Partial", VisualElement.BackgroundColorProperty, Resource<Color>("Warning")));
                badge.Triggers.Add(StatusTrigger(typeof(PancakeView), "Ready", VisualElement.BackgroundColorProperty, Resource<Color>("Success")));

                var statusLabel = new Label
                {
                    TextColor = Color.White,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = microSize,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    Padding = new Thickness(5, 0)
                };
                // This binding shows the raw Status value. While a trigger below matches, its
                // setter replaces that text with a fixed string, and the raw value comes back when
                // no trigger matches.
                statusLabel.SetBinding(Label.TextProperty, "Status");
                statusLabel.Triggers.Add(StatusTrigger(typeof(Label), "Pending", Label.TextProperty, "Pendente"));
                statusLabel.Triggers.Add(StatusTrigger(typeof(Label), "Partial", Label.TextProperty, "Parcial"));
                statusLabel.Triggers.Add(StatusTrigger(typeof(Label), "Ready", Label.TextProperty, "Finalizado"));
                badge.Content = statusLabel;
                grid.Children.Add(badge);

                // Description
                var description = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(0, 0, 25, 0)
                };
                description.SetBinding(Label.TextProperty, "Description");
                Grid.SetColumn(description, 1);
                Grid.SetRow(description, 0);
                // The label spans columns 1 to 3. Its 25 right margin keeps the tail-truncated
                // text away from the remove button, which sits at the end of column 3 in the same
                // row.
                Grid.SetColumnSpan(description, 3);
                grid.Children.Add(description);

                // Remove button
                var removeIcon = new FontImageSource
                {
                    Color = Resource<Color>("Danger"),
                    FontFamily = Resource<string>("FontAwesomeSolid"),
                    Glyph = "\uF00D"
                };
                var removeButton = new ImageButton
                {
                    Source = removeIcon,
                    Margin = new Thickness(0, 0, 5, 0),
                    Padding = new Thickness(5),
                    HorizontalOptions = LayoutOptions.End,
                    BackgroundColor = Color.Transparent
                };
                Grid.SetColumn(removeButton, 3);
                Grid.SetRow(removeButton, 0);
                // The command is taken from the list's BindingContext, not from the item, by using
                // cvData as the source. That source is captured when this line runs, so root has
                // to be assigned first.
                removeButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.RemoveItemCommand", source: FindDataView()));
                // The "." path passes the item itself as the parameter, so the command receives
                // the card's own data object.
                removeButton.SetBinding(ImageButton.CommandParameterProperty, ".");
                grid.Children.Add(removeButton);

                // Product code
                var productCode = new Label
                {
                    TextColor = Resource<Color>("LightGrey"),
                    FontSize = 10,
                    VerticalTextAlignment = TextAlignment.Start
                };
                productCode.SetBinding(Label.TextProperty, "ProductFullCode");
                Grid.SetRow(productCode, 1);
                Grid.SetColumn(productCode, 1);
                grid.Children.Add(productCode);

                // Quantity
                var quantity = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                Grid.SetRow(quantity, 1);
                Grid.SetColumn(quantity, 2);
                // The quantity text is an icon span followed by a bound value span, both at micro
                // size.
                var quantityText = new FormattedString();
                quantityText.Spans.Add(IconSpan("\uF468 ", microSize));
                quantityText.Spans.Add(ValueSpan("Quantity", microSize));
                quantity.FormattedText = quantityText;
                grid.Children.Add(quantity);

                // Document
                var document = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(document, 2);
                Grid.SetColumn(document, 1);
                Grid.SetColumnSpan(document, 3);
                var documentText = new FormattedString();
                documentText.Spans.Add(IconSpan("\uF15B ", microSize));
                documentText.Spans.Add(ValueSpan("DocMask", microSize));
                document.FormattedText = documentText;
                grid.Children.Add(document);

                // Subject
                var subject = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(subject, 3);
                Grid.SetColumn(subject, 1);
                Grid.SetColumnSpan(subject, 3);
                var subjectText = new FormattedString();
                subjectText.Spans.Add(IconSpan("\uF007 ", microSize));
                subjectText.Spans.Add(ValueSpan("SubjectName", microSize));
                subject.FormattedText = subjectText;
                grid.Children.Add(subject);

                // Finished / total
                var totals = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = Resource<Color>("LightGrey"),
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(totals, 3);
                Grid.SetColumn(totals, 3);
                var totalsText = new FormattedString();
                totalsText.Spans.Add(IconSpan("\uF466 ", microSize));
                // Two bound spans around a fixed slash. For example, TotalFinished 3 and Total 10
                // show as 3/10 after the icon.
                var finishedSpan = new Span { FontSize = microSize };
                finishedSpan.SetBinding(Span.TextProperty, "TotalFinished");
                totalsText.Spans.Add(finishedSpan);
                totalsText.Spans.Add(new Span { Text = "/", FontSize = microSize });
                var totalSpan = new Span { FontSize = microSize };
                totalSpan.SetBinding(Span.TextProperty, "Total");
                totalsText.Spans.Add(totalSpan);
                totals.FormattedText = totalsText;
                grid.Children.Add(totals);

                // The views nest as frame, then card, then grid. The frame has zero padding, so
                // the card's 10 margin alone sets the gap to the frame edge.
                card.Content = grid;
                frame.Content = card;
                return frame;
            }

            private object FindDataView()
            {
                // The list of the page that made this template; null when there is no page.
                return root?.cvData;
            }

            /// <summary>
            /// Builds a trigger that watches the Status path of the element's binding context and,
            /// while the value equals status, sets property to value. targetType has to match the
            /// element the trigger is added to, and each caller above passes that element's type.
            /// </summary>
            private static DataTrigger StatusTrigger(Type targetType, string status, BindableProperty property, object value)
            {
                var trigger = new DataTrigger(targetType)
                {
                    Binding = new Binding("Status"),
                    Value = status
                };
                trigger.Setters.Add(new Setter { Property = property, Value = value });
                return trigger;
            }

            /// <summary>
            /// Every glyph passed in ends with a space, which separates the icon from the value
            /// span that follows. Colour, style and font come from resources, so a missing key
            /// yields whatever Resource returns as the default.
            /// </summary>
            private static Span IconSpan(string glyph, double fontSize)
            {
                return new Span
                {
                    Text = glyph,
                    TextColor = Resource<Color>("LightGrey"),
                    Style = Resource<Style>("FontAwesomeSpan"),
                    FontSize = fontSize
                };
            }

            /// <summary>
            /// Uses the same colour and size as IconSpan but the RobotoLight font, and binds Text
            /// to the given path on the item.
            /// </summary>
            private static Span ValueSpan(string path, double fontSize)
            {
                var span = new Span
                {
                    TextColor = Resource<Color>("LightGrey"),
                    FontSize = fontSize,
                    FontFamily = Resource<string>("RobotoLight")
                };
                span.SetBinding(Span.TextProperty, path);
                return span;
            }

            /// <summary>
            /// Falls back to default(T) when there is no current Application, the key is absent, or
            /// the stored value has another type. For Style and string that default is null.
            /// </summary>
            private static T Resource<T>(string key)
            {
                if (Application.Current != null
                    && Application.Current.Resources.TryGetValue(key, out object value)
                    && value is T result)
                {
                    return result;
                }
                return default(T);
            }
        }
    }
}
