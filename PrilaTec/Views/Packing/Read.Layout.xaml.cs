/*
 * Builds the packing reading page in code: a barcode entry and reader button, a date filter, a
 * grouped list and a sync button, which is hidden when nothing is pending.
 */
using Midavo.Mobile.Extensions.Converters;
using Midavo.Mobile.Extensions.Renders;

using Prism.Behaviors;
using Prism.Services;
using Prism.Navigation;
using PrilaTec.Classes;
using Settings = PrilaTec.Classes.Settings;
using Xamarin.Forms;

namespace PrilaTec.Views.Packing
{
    public partial class Read : ContentPage
    {
        /// <summary>
        /// Kept as a field so the page's Completed handler can reach it.
        /// </summary>
        private StandardEntry BarCodeInput;
        /// <summary>
        /// Grouped list whose group headers and items come from the page's template loaders.
        /// </summary>
        private Xamarin.Forms.CollectionView cvData;

        /// <summary>
        /// Builds the page in code. Converters are registered first, and the same NegateBoolean
        /// instance disables the barcode entry and the reader button while IsBusy is true.
        /// </summary>
        private void InitializeComponent()
        {
            var negateBoolean = new NegateBoolean();
            Resources = new ResourceDictionary
            {
                { "NegateBoolean", negateBoolean },
                { "IsNotEmpty", new IsNotEmpty() },
                { "LessThan", new LessThan() }
            };

            StyleId = "pgPackingRead";
            SetBinding(Page.TitleProperty, new Binding("Title"));
            BackgroundColor = (Color)Application.Current.Resources["AppBackground"];

            // Barcode input row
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

            var barCodeReader = new ImageButton
            {
                Source = new FontImageSource
                {
                    FontFamily = (string)Application.Current.Resources["FontAwesomeSolid"],
                    Glyph = "\uF02A"
                },
                BackgroundColor = Color.Transparent
            };
            barCodeReader.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsBusy", converter: negateBoolean));
            barCodeReader.Clicked += BarCodeReader_Clicked;

            var barCodeRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 0)
            };
            barCodeRow.Children.Add(BarCodeInput);
            barCodeRow.Children.Add(barCodeReader);

            // Date row
            var dateLabel = new Label
            {
                Text = "Visualizar dados de",
                VerticalOptions = LayoutOptions.Center,
                TextColor = (Color)Application.Current.Resources["LightText"],
                HorizontalOptions = LayoutOptions.Start
            };

            var datePicker = new DatePickerEntry
            {
                TextColor = (Color)Application.Current.Resources["AccentLight"],
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            datePicker.SetBinding(DatePicker.DateProperty, new Binding("SelectedDate"));
            datePicker.SetValue(DatePickerEntry.InputColorProperty, Color.Transparent);

            var dateSelectedBehavior = new EventToCommandBehavior { EventName = "DateSelected" };
            dateSelectedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("RefreshDataCommand"));
            datePicker.Behaviors.Add(dateSelectedBehavior);

            var dateRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(16, 0)
            };
            dateRow.Children.Add(dateLabel);
            dateRow.Children.Add(datePicker);

            // Empty view
            var emptyIcon = new Label
            {
                Text = "\uF05A",
                Style = (Style)Application.Current.Resources["FontAwesome"],
                TextColor = (Color)Application.Current.Resources["Info"],
                FontSize = 50
            };
            var emptyText = new Label
            {
                Text = "Não existem registos para apresentar",
                HorizontalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(0, 15, 0, 0)
            };
            var emptyContent = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            emptyContent.Children.Add(emptyIcon);
            emptyContent.Children.Add(emptyText);
            var emptyView = new StackLayout();
            emptyView.Children.Add(emptyContent);

            // Data list
            cvData = new Xamarin.Forms.CollectionView
            {
                StyleId = "cvData",
                SelectionMode = SelectionMode.None,
                IsGrouped = true,
                EmptyView = emptyView,
                GroupHeaderTemplate = new DataTemplate(LoadSyncGroupTemplate),
                ItemTemplate = new DataTemplate(LoadItemTemplate)
            };
            cvData.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Data"));

            // Sync button
            var syncButton = new Button
            {
                CornerRadius = 0,
                HeightRequest = 50,
                BackgroundColor = (Color)Application.Current.Resources["Accent"]
            };
            syncButton.SetBinding(Button.TextProperty, new Binding("ToSync", stringFormat: "Sincronizar ({0:n0})"));
            syncButton.SetBinding(Button.CommandProperty, new Binding("SyncCommand"));

            var noneToSyncTrigger = new DataTrigger(typeof(Button))
            {
                Binding = new Binding("ToSync"),
                Value = "0"
            };
            noneToSyncTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            syncButton.Triggers.Add(noneToSyncTrigger);

            var dataContent = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center
            };
            dataContent.Children.Add(cvData);
            dataContent.Children.Add(syncButton);

            var dataPanel = new Xamarin.Forms.PancakeView.PancakeView
            {
                BackgroundColor = Color.White,
                CornerRadius = new CornerRadius(10, 10, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = dataContent
            };

            var root = new StackLayout { Spacing = 0 };
            root.Children.Add(barCodeRow);
            root.Children.Add(dateRow);
            root.Children.Add(dataPanel);

            Content = root;
        }
    }
}
