/*
 * Builds the packing information page in code: the generated document, a validated quantity with a
 * close-line switch, the photo gallery and the sync status. The checklist card is always hidden.
 */
using Prism.Ioc;
using System;
using PrilaTec.Classes;
using FFImageLoading.Forms;
using Prism.Navigation;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PrilaTec.ViewModels.Packing;
using Converters = Midavo.Mobile.Extensions.Converters;
using Renders = Midavo.Mobile.Extensions.Renders;

namespace PrilaTec.Views.Packing
{
    public partial class Info : ContentPage
    {
        /// <summary>
        /// Registered in the page's name scope so that the photo item template can find it by name.
        /// </summary>
        private global::Xamarin.Forms.FlexLayout llImgs;

        /// <summary>
        /// Builds the page in code; entry is disabled and photo button hidden once Packing.Sync is
        /// true, quantity capped at Packing.MissingQtd.
        /// </summary>
        private void InitializeComponent()
        {
            var decimalConverter = new Converters.Decimal();
            var negateBoolean = new Converters.NegateBoolean();

            Resources = new ResourceDictionary();
            Resources.Add("Decimal", decimalConverter);
            Resources.Add("NegateBoolean", negateBoolean);

            Title = "Informações";
            BackgroundColor = (Color)Application.Current.Resources["AppBackground"];

            Frame CreateCard()
            {
                return new Frame
                {
                    BackgroundColor = Color.White,
                    CornerRadius = 10,
                    Margin = new Thickness(10),
                    Padding = new Thickness(10)
                };
            }

            var titleLabel = new Label
            {
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(10)
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");

            // Generated document
            var documentCard = CreateCard();
            documentCard.SetBinding(VisualElement.IsVisibleProperty, "Packing.Sync");

            var documentCaption = new Label
            {
                Text = "Documento Gerado:",
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(documentCaption, 0);

            var documentLabel = new Label();
            documentLabel.SetBinding(Label.TextProperty, "Packing.NewDocMask");
            Grid.SetRow(documentLabel, 0);
            Grid.SetColumn(documentLabel, 1);

            var documentGrid = new Grid();
            documentGrid.Children.Add(documentCaption);
            documentGrid.Children.Add(documentLabel);
            documentCard.Content = documentGrid;

            // Quantity
            var quantityCard = CreateCard();

            var quantityCaption = new Label
            {
                Text = "Quantidade",
                FontAttributes = FontAttributes.Bold
            };

            var quantityEntry = new Renders.StandardEntry
            {
                Placeholder = "Quantidade",
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Entry)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                Keyboard = Keyboard.Numeric
            };
            quantityEntry.SetBinding(Entry.TextProperty, new Binding("Packing.PackingQtd", converter: decimalConverter));
            quantityEntry.SetBinding(VisualElement.IsEnabledProperty, new Binding("Packing.Sync", converter: negateBoolean));
            quantityEntry.SetValue(Renders.StandardEntry.SelectAllOnFocusProperty, true);
            quantityEntry.BorderColor = (Color)Application.Current.Resources["Accent"];
            quantityEntry.SetValue(Renders.StandardEntry.PaddingProperty, new Thickness(5, 0));
            quantityEntry.SetValue(Renders.StandardEntry.BorderThicknessProperty, 1);

            var quantityValidation = new NumericValidationBehavior
            {
                MinimumValue = 0,
                InvalidStyle = (Style)Application.Current.Resources["InvalidEntryStyle"]
            };
            quantityValidation.SetBinding(NumericValidationBehavior.MaximumValueProperty, "Packing.MissingQtd");
            quantityEntry.Behaviors.Add(quantityValidation);

            var closeLineSwitch = new Renders.Switch
            {
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            closeLineSwitch.SetValue(Renders.Switch.TextProperty, "Fechar linha de origem");
            closeLineSwitch.SetBinding(Xamarin.Forms.Switch.IsToggledProperty, "Packing.CloseLine");
            closeLineSwitch.SetBinding(VisualElement.IsEnabledProperty, new Binding("Application.Packing.AllowCloseDoc", source: SharedClass.Settings));

            var quantityLayout = new StackLayout();
            quantityLayout.Children.Add(quantityCaption);
            quantityLayout.Children.Add(quantityEntry);
            quantityLayout.Children.Add(closeLineSwitch);
            quantityCard.Content = quantityLayout;

            // Photos
            var photosCard = CreateCard();

            var photosCaption = new Label
            {
                Text = "Fotos",
                FontAttributes = FontAttributes.Bold
            };

            llImgs = new FlexLayout
            {
                StyleId = "llImgs",
                Wrap = FlexWrap.Wrap,
                Direction = FlexDirection.Row,
                JustifyContent = FlexJustify.Center,
                AlignItems = FlexAlignItems.Center,
                AlignContent = FlexAlignContent.Start
            };
            llImgs.SetBinding(BindableLayout.ItemsSourceProperty, "PackingImages");
            // The photo template takes its commands from the element named llImgs.
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, new Xamarin.Forms.Internals.NameScope());
            Xamarin.Forms.Internals.NameScope.GetNameScope(this).RegisterName("llImgs", llImgs);

            var noPhotosLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(20)
            };
            noPhotosLayout.Children.Add(new Label
            {
                Text = "\uF05A",
                Style = (Style)Application.Current.Resources["FontAwesome"],
                TextColor = (Color)Application.Current.Resources["Info"],
                FontSize = 20,
                VerticalOptions = LayoutOptions.Center
            });
            noPhotosLayout.Children.Add(new Label
            {
                Text = "Sem fotografias para mostrar",
                VerticalOptions = LayoutOptions.Center
            });
            BindableLayout.SetEmptyView(llImgs, noPhotosLayout);
            BindableLayout.SetItemTemplate(llImgs, new DataTemplate(new ImageTemplate(this).LoadDataTemplate));

            var takePhotoButton = new Button
            {
                Text = "\uF030  Tirar Foto",
                FontFamily = (string)Application.Current.Resources["FontAwesomeSolid"]
            };
            takePhotoButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("Packing.Sync", converter: negateBoolean));
            takePhotoButton.SetBinding(Button.CommandProperty, "TakePhotoCommand");

            var photosLayout = new StackLayout();
            photosLayout.Children.Add(photosCaption);
            photosLayout.Children.Add(llImgs);
            photosLayout.Children.Add(takePhotoButton);
            photosCard.Content = photosLayout;

            // Checklist
            var checklistCard = CreateCard();
            checklistCard.IsVisible = false;

            var checklistCaption = new Label
            {
                Text = "Lista de Verificação",
                FontAttributes = FontAttributes.Bold
            };

            var checklistItems = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(20, 0)
            };
            BindableLayout.SetItemsSource(checklistItems, new[]
            {
                "Fotos do Artigo", "Lampadas", "Transformador",
                "Fotos do Artigo", "Lampadas", "Transformador",
                "Fotos do Artigo", "Lampadas", "Transformador",
                "Fotos do Artigo", "Lampadas", "Transformador",
                "Fotos do Artigo", "Lampadas", "Transformador"
            });

            var noRecordsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(20)
            };
            noRecordsLayout.Children.Add(new Label
            {
                Text = "\uF05A",
                Style = (Style)Application.Current.Resources["FontAwesome"],
                TextColor = (Color)Application.Current.Resources["Info"],
                FontSize = 20,
                VerticalOptions = LayoutOptions.Center
            });
            noRecordsLayout.Children.Add(new Label
            {
                Text = "Sem registos",
                VerticalOptions = LayoutOptions.Center
            });
            BindableLayout.SetEmptyView(checklistItems, noRecordsLayout);
            BindableLayout.SetItemTemplate(checklistItems, CreateCheckItemTemplate());

            var checklistLayout = new StackLayout();
            checklistLayout.Children.Add(checklistCaption);
            checklistLayout.Children.Add(checklistItems);
            checklistCard.Content = checklistLayout;

            // Sync status
            var syncOnSpan = new Span();
            syncOnSpan.SetBinding(Span.TextProperty, new Binding("Packing.SyncOn", stringFormat: "{0:dd-MM-yyyy HH:mm}"));

            var syncFormatted = new FormattedString();
            syncFormatted.Spans.Add(new Span
            {
                Text = "\uF2F1 ",
                FontFamily = (string)Application.Current.Resources["FontAwesomeSolid"]
            });
            syncFormatted.Spans.Add(new Span { Text = "Sincronizado em:  " });
            syncFormatted.Spans.Add(syncOnSpan);

            var syncLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                HeightRequest = 50,
                BackgroundColor = (Color)Application.Current.Resources["Success"],
                VerticalOptions = LayoutOptions.Center,
                FormattedText = syncFormatted
            };
            syncLabel.SetBinding(VisualElement.IsVisibleProperty, "Packing.Sync");

            var syncLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                Spacing = 0
            };
            syncLayout.Children.Add(syncLabel);

            var contentLayout = new StackLayout { Spacing = 0 };
            contentLayout.Children.Add(documentCard);
            contentLayout.Children.Add(quantityCard);
            contentLayout.Children.Add(photosCard);
            contentLayout.Children.Add(checklistCard);
            contentLayout.Children.Add(syncLayout);

            var scrollView = new ScrollView
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = contentLayout
            };

            // Save
            var saveButton = new Button
            {
                Text = "Gravar",
                CornerRadius = 0,
                BackgroundColor = (Color)Application.Current.Resources["Success"]
            };
            saveButton.SetBinding(Button.CommandProperty, "SaveCommand");

            var saveLayout = new StackLayout();
            saveLayout.Children.Add(saveButton);

            var cardLayout = new StackLayout();
            cardLayout.Children.Add(scrollView);
            cardLayout.Children.Add(saveLayout);

            var card = new Xamarin.Forms.PancakeView.PancakeView
            {
                BackgroundColor = Color.White,
                CornerRadius = new CornerRadius(10, 10, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = cardLayout
            };

            var rootLayout = new StackLayout();
            rootLayout.Children.Add(titleLabel);
            rootLayout.Children.Add(card);

            Content = rootLayout;
        }
    }
}
