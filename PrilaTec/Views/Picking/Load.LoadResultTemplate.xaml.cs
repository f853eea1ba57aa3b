/*
 * Builds the row template for a list of load results on this page. Each row is a two-column grid:
 * the left cell holds a spinner and a status glyph, and the right cell shows the item's bar code
 * followed by its message. Data triggers on the item's Status switch between them. "Loading" shows
 * the spinner and hides the glyph, while "Success" and "Error" change the glyph's text and colour.
 * The glyph style and colours come from FindStaticResource.
 */
using Midavo.Mobile.Extensions.Renders;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views.Picking
{
    public partial class Load : ContentPage
    {
        private DataTemplate CreateLoadResultTemplate()
        {
            // The factory builds a fresh grid, controls and triggers for each row it is asked to
            // create, so rows never share view instances.
            return new DataTemplate(() =>
            {
                var grid = new Grid { Padding = new Thickness(5) };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var loader = new Loader
                {
                    IsVisible = false,
                    VerticalOptions = LayoutOptions.Center
                };
                // Starts hidden and stopped. The trigger below switches both on only while Status
                // equals "Loading", and its setters revert once Status changes.
                loader.SetValue(Loader.IsRunningProperty, false);
                Grid.SetColumn(loader, 0);
                var loadingTrigger = new DataTrigger(typeof(Loader))
                {
                    Binding = new Binding("Status"),
                    Value = "Loading"
                };
                loadingTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                loadingTrigger.Setters.Add(new Setter { Property = Loader.IsRunningProperty, Value = true });
                loader.Triggers.Add(loadingTrigger);
                grid.Children.Add(loader);

                var statusIcon = new Label
                {
                    Style = FindStaticResource("FontAwesome") as Style,
                    Text = "\uF05A",
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // If the key is missing or is not a Color, the glyph keeps its default text
                // colour.
                if (FindStaticResource("Info") is Color infoColor)
                    statusIcon.TextColor = infoColor;
                // Shares column 0 with the loader. Only one of the two is visible at a time,
                // because the loader shows only for "Loading" and this glyph hides only then.
                Grid.SetColumn(statusIcon, 0);

                var hideWhileLoading = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("Status"),
                    Value = "Loading"
                };
                hideWhileLoading.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                statusIcon.Triggers.Add(hideWhileLoading);

                var successTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("Status"),
                    Value = "Success"
                };
                // Any Status other than "Loading", "Success" or "Error" leaves the default glyph
                // and Info colour set above.
                successTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "\uF058" });
                successTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindStaticResource("Success") });
                statusIcon.Triggers.Add(successTrigger);

                var errorTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("Status"),
                    Value = "Error"
                };
                errorTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "\uF071" });
                errorTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindStaticResource("Danger") });
                statusIcon.Triggers.Add(errorTrigger);
                grid.Children.Add(statusIcon);

                // With BarCode "123" and Msg "OK", the three spans render as "123: OK", with the
                // code and colon in bold.
                var barCodeSpan = new Span { FontAttributes = FontAttributes.Bold };
                barCodeSpan.SetBinding(Span.TextProperty, new Binding("BarCode"));
                var separatorSpan = new Span { Text = ": ", FontAttributes = FontAttributes.Bold };
                var messageSpan = new Span();
                messageSpan.SetBinding(Span.TextProperty, new Binding("Msg"));

                var formattedText = new FormattedString();
                formattedText.Spans.Add(barCodeSpan);
                formattedText.Spans.Add(separatorSpan);
                formattedText.Spans.Add(messageSpan);

                var messageLabel = new Label { FormattedText = formattedText };
                Grid.SetColumn(messageLabel, 1);
                grid.Children.Add(messageLabel);

                return grid;
            });
        }

        private object FindStaticResource(string key)
        {
            // Page resources take precedence over application resources for the same key. A key
            // found in neither yields null, so the Style cast above becomes null and the colour
            // setters receive null.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
