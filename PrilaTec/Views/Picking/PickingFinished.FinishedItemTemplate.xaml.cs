/*
 * Builds, in code, the card view for one finished picking entry. Each call returns a fresh
 * StackLayout holding a rounded white Frame, which holds a seven-row Grid. Most bindings give only
 * a path (Description, DocMask, Quantity, Details), so they resolve against whatever
 * BindingContext the returned view receives. The import button is the one exception: it pulls its
 * command from cvDataFinish's context.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views.Picking 
{
    public partial class PickingFinished : ContentView
    {
        /// <summary>
        /// Nothing is cached or shared between calls, so each item gets its own controls and
        /// bindings. That lets the method serve as a per-item factory.
        /// </summary>
        private View LoadFinishedItemTemplate()
        {
            var layout = new StackLayout();

            var frame = new Frame
            {
                BackgroundColor = Color.White,
                CornerRadius = 10f,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10),
                Padding = new Thickness(10, 0)
            };

            // Rows top to bottom are 30 for the description, 20 for document and quantity, 1 for a
            // separator, 30 for the header, Auto for the list, 1 for a separator and 35 for the
            // button. RowSpacing 0 keeps the 1-unit rows as thin lines with no gaps around them.
            // Column 1 is fixed at 75 for the quantity, and column 0 takes the rest.
            var grid = new Grid { RowSpacing = 0 };
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(75) });

            var descriptionLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold
            };
            descriptionLabel.SetBinding(Label.TextProperty, "Description");
            Grid.SetRow(descriptionLabel, 0);
            Grid.SetColumn(descriptionLabel, 0);
            // Row 0 holds nothing else, so the bold description spans both columns and is cut at
            // the tail when too long.
            Grid.SetColumnSpan(descriptionLabel, 2);
            grid.Children.Add(descriptionLabel);

            // An icon span styled from the FontAwesomeSpan resource is followed by a bound text
            // span. The icon and the value therefore sit in one label and truncate together.
            var documentText = new FormattedString();
            documentText.Spans.Add(new Span
            {
                Text = "\uF1B3 ",
                TextColor = (Color)FindResource("LightGrey"),
                Style = (Style)FindResource("FontAwesomeSpan"),
                FontSize = (double)FindResource("BaseFontSize")
            });
            var documentSpan = new Span
            {
                TextColor = (Color)FindResource("LightGrey"),
                FontSize = (double)FindResource("BaseFontSize")
            };
            // The binding sits on the span rather than the label, because the label's text comes
            // from the FormattedString and not from Text.
            documentSpan.SetBinding(Span.TextProperty, "DocMask");
            documentText.Spans.Add(documentSpan);

            var documentLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalTextAlignment = TextAlignment.Center,
                FormattedText = documentText
            };
            Grid.SetRow(documentLabel, 1);
            Grid.SetColumn(documentLabel, 0);
            grid.Children.Add(documentLabel);

            var quantityText = new FormattedString();
            quantityText.Spans.Add(new Span
            {
                Text = "\uF1B3 ",
                TextColor = (Color)FindResource("LightGrey"),
                Style = (Style)FindResource("FontAwesomeSpan"),
                FontSize = (double)FindResource("BaseFontSize")
            });
            var quantitySpan = new Span
            {
                TextColor = (Color)FindResource("LightGrey"),
                FontSize = (double)FindResource("BaseFontSize")
            };
            // Quantity uses the same icon-plus-value pattern as the document line. It differs only
            // in the bound path and its column.
            quantitySpan.SetBinding(Span.TextProperty, "Quantity");
            quantityText.Spans.Add(quantitySpan);

            // End alignment pushes the value against the right edge of the 75-wide column, and
            // longer values are cut at the tail.
            var quantityLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                FormattedText = quantityText
            };
            Grid.SetRow(quantityLabel, 1);
            Grid.SetColumn(quantityLabel, 1);
            grid.Children.Add(quantityLabel);

            // HeightRequest 1 matches the 1-unit row, so the Accent-coloured box fills the row
            // exactly.
            var topSeparator = new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = (Color)FindResource("Accent")
            };
            Grid.SetRow(topSeparator, 2);
            Grid.SetColumn(topSeparator, 0);
            Grid.SetColumnSpan(topSeparator, 2);
            grid.Children.Add(topSeparator);

            // The header uses the BaseFontSize+ resource key, not BaseFontSize, so its size is set
            // separately from the lines above it.
            var articlesText = new FormattedString();
            articlesText.Spans.Add(new Span
            {
                Text = "\uF46D ",
                TextColor = (Color)FindResource("LightGrey"),
                Style = (Style)FindResource("FontAwesomeSpan"),
                FontSize = (double)FindResource("BaseFontSize+")
            });
            articlesText.Spans.Add(new Span
            {
                Text = "Artigos",
                TextColor = (Color)FindResource("LightGrey"),
                FontSize = (double)FindResource("BaseFontSize+"),
                FontAttributes = FontAttributes.Bold
            });

            var articlesLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FormattedText = articlesText
            };
            Grid.SetRow(articlesLabel, 3);
            Grid.SetColumn(articlesLabel, 0);
            Grid.SetColumnSpan(articlesLabel, 2);
            grid.Children.Add(articlesLabel);

            var emptyLayout = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 10)
            };
            // emptyLayout and detailsLayout both occupy row 4. Their visibility is bound to the
            // same Details value through the HasNoElements and HasElements converters, so what
            // those converters return decides which block shows.
            emptyLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("Details", converter: (IValueConverter)FindResource("HasNoElements")));
            emptyLayout.Children.Add(new Label
            {
                Text = "Não existem artigos para mostrar",
                HorizontalTextAlignment = TextAlignment.Center
            });
            Grid.SetRow(emptyLayout, 4);
            Grid.SetColumn(emptyLayout, 0);
            Grid.SetColumnSpan(emptyLayout, 2);
            grid.Children.Add(emptyLayout);

            var detailsLayout = new StackLayout
            {
                Margin = new Thickness(15, 0, 15, 5)
            };
            // BindableLayout creates one child per element of Details. The method group passed to
            // DataTemplate is called for each element to build that child from
            // LoadDetailItemTemplate.
            detailsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Details");
            detailsLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("Details", converter: (IValueConverter)FindResource("HasElements")));
            BindableLayout.SetItemTemplate(detailsLayout, new DataTemplate(LoadDetailItemTemplate));
            Grid.SetRow(detailsLayout, 4);
            Grid.SetColumn(detailsLayout, 0);
            Grid.SetColumnSpan(detailsLayout, 2);
            grid.Children.Add(detailsLayout);

            var bottomSeparator = new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = (Color)FindResource("Accent")
            };
            Grid.SetRow(bottomSeparator, 5);
            Grid.SetColumn(bottomSeparator, 0);
            Grid.SetColumnSpan(bottomSeparator, 2);
            grid.Children.Add(bottomSeparator);

            // The button text and its FontImageSource icon both take the Micro named size for
            // Button, so the glyph stays in scale with the label.
            var importButton = new Button
            {
                HorizontalOptions = LayoutOptions.Center,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Button)),
                Padding = new Thickness(10, 5),
                Margin = new Thickness(0, 5),
                BorderWidth = 0,
                ImageSource = new FontImageSource
                {
                    Size = Device.GetNamedSize(NamedSize.Micro, typeof(Button)),
                    FontFamily = (string)FindResource("FontAwesomeSolid"),
                    Glyph = "\uF093",
                    Color = (Color)FindResource("LightText")
                },
                Text = "Importar de Outro Picking"
            };
            // Inside the item, the BindingContext is the entry itself. The command is therefore
            // read from cvDataFinish's BindingContext by giving that element as the source. A
            // path-only binding would look for ImportPickingCommand on the entry instead.
            importButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.ImportPickingCommand", source: cvDataFinish));
            // The path "." passes the whole entry as the parameter, so the command receives the
            // item whose button was tapped.
            importButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
            // No column is set, so the button starts at column 0. Spanning both columns with
            // Center options places it in the middle of the card's full width.
            Grid.SetRow(importButton, 6);
            Grid.SetColumnSpan(importButton, 2);
            grid.Children.Add(importButton);

            frame.Content = grid;
            // The outer StackLayout wraps the frame, so the frame's 10-unit margin shows as space
            // between consecutive cards.
            layout.Children.Add(frame);
            return layout;
        }
    }
}
