/*
 * Builds the product search dialog in code: filters bound to FindParams, a LoadCommand search
 * button, a results list over Itens with busy or no-results views, and a count-and-close footer.
 */
using Midavo.Mobile.Extensions.Converters;
using Midavo.Mobile.Extensions.Renders;
using Prism.Services.Dialogs.Xaml;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using GridLength = Xamarin.Forms.GridLength;

namespace PrilaTec.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchProducts : Frame
    {
        /// <summary>
        /// Set in InitializeComponent before the item template is assigned, since each card's tap
        /// binding uses it as its source.
        /// </summary>
        private Xamarin.Forms.CollectionView cvDados;

        public SearchProducts()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the dialog UI in code; bindings resolve against BindingContext members
        /// FindParams, Itens, IsBusy, LoadCommand and CloseCommand.
        /// </summary>
        private void InitializeComponent()
        {
            var negateBoolean = new NegateBoolean();
            Resources = new ResourceDictionary();
            Resources.Add("NegateBoolean", negateBoolean);

            SetValue(DialogLayout.RelativeWidthRequestProperty, 0.95);
            SetValue(DialogLayout.RelativeHeightRequestProperty, 0.95);
            SetValue(DialogLayout.CloseOnBackgroundTappedProperty, false);
            CornerRadius = 10f;
            HasShadow = false;
            Padding = new Thickness(8);

            var appResources = Application.Current.Resources;
            double microLabelSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
            double microEntrySize = Device.GetNamedSize(NamedSize.Micro, typeof(Entry));

            var root = new StackLayout();

            // Header
            var header = new Frame
            {
                BackgroundColor = (Color)appResources["Accent"],
                Padding = new Thickness(5),
                CornerRadius = 10f,
                Content = new Label
                {
                    Text = "Pesquisa de Artigos",
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(20, 5),
                    TextColor = Color.White
                }
            };
            root.Children.Add(header);

            // Search filters
            var filters = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(75) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(75) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(25) }
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = new GridLength(25) },
                    new RowDefinition { Height = new GridLength(25) },
                    new RowDefinition { Height = new GridLength(25) }
                },
                Margin = new Thickness(15, 5)
            };

            var codeLabel = new Label
            {
                Text = "Código:",
                FontSize = microLabelSize,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(codeLabel, 0);
            filters.Children.Add(codeLabel);

            var codeEntry = new StandardEntry
            {
                Keyboard = Keyboard.Plain,
                MaxLength = 5,
                FontSize = microEntrySize,
                Placeholder = "Código"
            };
            codeEntry.SetBinding(Entry.TextProperty, new Binding("FindParams.Code"));
            Grid.SetRow(codeEntry, 0);
            Grid.SetColumn(codeEntry, 1);
            filters.Children.Add(codeEntry);

            var barCodeLabel = new Label
            {
                Text = "Código Barras:",
                FontSize = microLabelSize,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(barCodeLabel, 0);
            Grid.SetColumn(barCodeLabel, 2);
            filters.Children.Add(barCodeLabel);

            var barCodeEntry = new StandardEntry
            {
                Keyboard = Keyboard.Numeric,
                FontSize = microEntrySize,
                Placeholder = "Código de Barras"
            };
            barCodeEntry.SetBinding(Entry.TextProperty, new Binding("FindParams.BarCode"));
            Grid.SetRow(barCodeEntry, 0);
            Grid.SetColumn(barCodeEntry, 3);
            filters.Children.Add(barCodeEntry);

            var termsLabel = new Label
            {
                Text = "Termos:",
                FontSize = microLabelSize,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(termsLabel, 1);
            Grid.SetColumnSpan(termsLabel, 2);
            filters.Children.Add(termsLabel);

            var termsEntry = new StandardEntry
            {
                Keyboard = Keyboard.Plain,
                MaxLength = 100,
                FontSize = microEntrySize,
                Placeholder = "Código / Cor / Tam. / Descrição / Cód. Bar."
            };
            termsEntry.SetValue(StandardEntry.BorderThicknessProperty, 1);
            termsEntry.SetBinding(Entry.TextProperty, new Binding("FindParams.Terms"));
            Grid.SetRow(termsEntry, 1);
            Grid.SetColumn(termsEntry, 1);
            Grid.SetColumnSpan(termsEntry, 3);
            filters.Children.Add(termsEntry);

            var onlyActiveLabel = new Label
            {
                Text = "Apenas Ativos:",
                FontSize = microLabelSize,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(onlyActiveLabel, 2);
            filters.Children.Add(onlyActiveLabel);

            var onlyActiveCheck = new CheckBox();
            Grid.SetRow(onlyActiveCheck, 2);
            Grid.SetColumn(onlyActiveCheck, 1);
            onlyActiveCheck.SetBinding(CheckBox.IsCheckedProperty, new Binding("FindParams.OnlyActive"));
            filters.Children.Add(onlyActiveCheck);

            var withDocsLabel = new Label
            {
                Text = "Com Docs.:",
                FontSize = microLabelSize,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(withDocsLabel, 2);
            Grid.SetColumn(withDocsLabel, 2);
            filters.Children.Add(withDocsLabel);

            var withDocsCheck = new CheckBox();
            Grid.SetRow(withDocsCheck, 2);
            Grid.SetColumn(withDocsCheck, 3);
            withDocsCheck.SetBinding(CheckBox.IsCheckedProperty, new Binding("FindParams.OnlyWithDocuments"));
            filters.Children.Add(withDocsCheck);

            var searchButton = new ImageButton
            {
                Source = new FontImageSource
                {
                    FontFamily = (string)appResources["FontAwesomeSolid"],
                    Color = (Color)appResources["Info"],
                    Glyph = "\uF0B0"
                },
                BackgroundColor = Color.Transparent
            };
            Grid.SetColumn(searchButton, 4);
            Grid.SetRow(searchButton, 0);
            Grid.SetRowSpan(searchButton, 3);
            searchButton.SetBinding(ImageButton.CommandProperty, new Binding("LoadCommand"));
            filters.Children.Add(searchButton);

            root.Children.Add(filters);

            root.Children.Add(new BoxView
            {
                BackgroundColor = (Color)appResources["Accent"],
                HeightRequest = 1,
                Margin = new Thickness(10, 0)
            });

            // Results
            var resultsLayout = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };

            cvDados = new Xamarin.Forms.CollectionView { SelectionMode = SelectionMode.Single };
            cvDados.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Itens"));

            var emptyView = new StackLayout();

            var busyLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            busyLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));
            var busyIndicator = new ActivityIndicator { IsVisible = true };
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));
            busyLayout.Children.Add(busyIndicator);
            busyLayout.Children.Add(new Label
            {
                Text = "A carregar dados por favor aguarde",
                HorizontalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(0, 15, 0, 0)
            });
            emptyView.Children.Add(busyLayout);

            var noResultsLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            noResultsLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", converter: negateBoolean));
            noResultsLayout.Children.Add(new Label
            {
                Text = "\uF002",
                FontSize = 50,
                FontFamily = (string)appResources["FontAwesomeSolid"],
                TextColor = (Color)appResources["Info"],
                HorizontalTextAlignment = TextAlignment.Center
            });
            noResultsLayout.Children.Add(new Label
            {
                Text = "Não foram encontrados resultados para mostrar",
                HorizontalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(0, 15, 0, 0)
            });
            emptyView.Children.Add(noResultsLayout);

            cvDados.EmptyView = emptyView;

            var itemTemplate = new DataTemplate(LoadDataTemplate);
            cvDados.ItemTemplate = itemTemplate;

            resultsLayout.Children.Add(cvDados);
            root.Children.Add(resultsLayout);

            // Footer
            var footer = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(5, 0)
            };

            var countValueSpan = new Span
            {
                FontSize = microLabelSize,
                FontAttributes = FontAttributes.Bold
            };
            countValueSpan.SetBinding(Span.TextProperty, new Binding("Itens.Count") { FallbackValue = "0" });

            var countText = new FormattedString();
            countText.Spans.Add(new Span { Text = "Nº de Registos: ", FontSize = microLabelSize });
            countText.Spans.Add(countValueSpan);

            footer.Children.Add(new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FormattedText = countText
            });

            var closeButton = new Button
            {
                Text = "Fechar",
                Style = (Style)appResources["DangerBtw"],
                HorizontalOptions = LayoutOptions.End
            };
            closeButton.SetBinding(Button.CommandProperty, new Binding("CloseCommand"));
            footer.Children.Add(closeButton);

            root.Children.Add(footer);

            Content = root;
        }
    }
}
