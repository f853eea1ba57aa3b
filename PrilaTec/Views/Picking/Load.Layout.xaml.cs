/*
 * Builds the picking page in code: barcode entry and buttons on top, then a card with loading
 * items, document lines (busy or hint view when empty) and a start button.
 */
using Midavo.Mobile.Extensions.Converters;
using Midavo.Mobile.Extensions.Renders;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace PrilaTec.Views.Picking
{
    public partial class Load : ContentPage
    {
        private StandardEntry BarCodeInput;
        private Xamarin.Forms.CollectionView cvData;

        /// <summary>
        /// Builds the page in code; converters go in Resources before they are looked up below.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "NegateBoolean", new NegateBoolean() },
                { "HasElements", new HasElements() }
            };

            Title = "Picking";
            BackgroundColor = (Color)Application.Current.Resources["AppBackground"];

            var negateBoolean = (IValueConverter)Resources["NegateBoolean"];
            var hasElements = (IValueConverter)Resources["HasElements"];

            // Search bar
            var searchButton = new ImageButton
            {
                Source = new FontImageSource
                {
                    Color = (Color)Application.Current.Resources["Warning"],
                    FontFamily = (string)Application.Current.Resources["FontAwesomeSolid"],
                    Glyph = "\uF0B0"
                },
                BackgroundColor = Color.Transparent
            };
            searchButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsBusy", converter: negateBoolean));
            searchButton.SetBinding(ImageButton.CommandProperty, new Binding("SearchPickingCommand"));

            BarCodeInput = new StandardEntry
            {
                StyleId = "BarCodeInput",
                Keyboard = Keyboard.Numeric,
                Placeholder = "Código de Barras do Documento",
                ReturnType = ReturnType.Search,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            BarCodeInput.SetBinding(StandardEntry.HideKeyboardProperty, new Binding("Application.HideKeyboard", source: SharedClass.Settings));
            BarCodeInput.SetValue(StandardEntry.InputColorProperty, Color.Transparent);
            BarCodeInput.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsBusy", converter: negateBoolean));
            BarCodeInput.SetBinding(Entry.ReturnCommandProperty, new Binding("ReadBarCodeCommand"));
            BarCodeInput.Completed += BarCodeInput_Completed;

            var barCodeReaderButton = new ImageButton
            {
                Source = new FontImageSource
                {
                    FontFamily = (string)Application.Current.Resources["FontAwesomeSolid"],
                    Glyph = "\uF02A"
                },
                BackgroundColor = Color.Transparent
            };
            barCodeReaderButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsBusy", converter: negateBoolean));
            barCodeReaderButton.Clicked += BarCodeReader_Clicked;

            var searchBar = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 0)
            };
            searchBar.Children.Add(searchButton);
            searchBar.Children.Add(BarCodeInput);
            searchBar.Children.Add(barCodeReaderButton);

            // Items being loaded
            var loadingItems = new StackLayout();
            loadingItems.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("LoadingItens"));
            BindableLayout.SetItemTemplate(loadingItems, CreateLoadResultTemplate());

            // Empty view: busy
            var busyIndicator = new ActivityIndicator { IsVisible = true };
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));

            var busyPanel = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            busyPanel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));
            busyPanel.Children.Add(busyIndicator);
            busyPanel.Children.Add(new Label
            {
                Text = "A carregar dados por favor aguarde",
                HorizontalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(0, 15, 0, 0)
            });

            // Empty view: hint
            var infoIcon = new Label
            {
                Text = "\uF05A",
                Style = (Style)Application.Current.Resources["FontAwesome"],
                TextColor = (Color)Application.Current.Resources["Info"],
                FontSize = 50
            };

            var hintPanel = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            hintPanel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", converter: negateBoolean));
            hintPanel.Children.Add(infoIcon);
            hintPanel.Children.Add(new Label
            {
                Text = "Por favor leia um código de barras para começar",
                HorizontalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(0, 15, 0, 0)
            });

            var emptyView = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            emptyView.Children.Add(busyPanel);
            emptyView.Children.Add(hintPanel);

            // Document lines
            cvData = new Xamarin.Forms.CollectionView
            {
                StyleId = "cvData",
                VerticalOptions = LayoutOptions.Center,
                ItemSizingStrategy = ItemSizingStrategy.MeasureFirstItem,
                EmptyView = emptyView,
                ItemTemplate = new DataTemplate(new DataItemTemplate { root = this }.LoadDataTemplate)
            };
            cvData.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Data"));

            // Start button
            var startButton = new Button
            {
                Text = "Iniciar",
                CornerRadius = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            startButton.SetBinding(Button.CommandProperty, new Binding("StartPickingCommand"));
            startButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("Data", converter: hasElements));

            var buttonBar = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            buttonBar.Children.Add(startButton);

            var cardContent = new StackLayout { Spacing = 0 };
            cardContent.Children.Add(loadingItems);
            cardContent.Children.Add(cvData);
            cardContent.Children.Add(buttonBar);

            var card = new PancakeView
            {
                BackgroundColor = Color.White,
                CornerRadius = new CornerRadius(10, 10, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = cardContent
            };

            var root = new StackLayout();
            root.Children.Add(searchBar);
            root.Children.Add(card);

            Content = root;
        }
    }
}
