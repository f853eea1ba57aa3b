/*
 * Builds in code the view for one picking item on the finish page. It is a white card with a thin
 * status strip on the left and an expander. The expander's header shows the document mask,
 * description, a sync checkbox, a volumes entry and a rounded status picker, and its body comes
 * from LoadPickingGroupTemplate. The data bindings use paths only, so the view reads Status,
 * DocMask, Description, Sync and Volumes from whatever binding context it is given. Colours,
 * fonts, styles and the integer converter all come through FindResource, status colours through
 * CreateStatusTrigger, and the expand arrows through CreateArrowIcon.
 */
using Acr.UserDialogs;
using PrilaTec.ViewModels.Picking;
using Midavo.API.Fact.Client.Entities;
using Midavo.Mobile.Extensions.Behaviors;
using Midavo.Mobile.Extensions.Renders;
using Prism.Navigation;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views.Picking
{
    public partial class PickingFinish : ContentPage
    {
        private object CreatePickingItemView()
        {
            // The Micro size is computed once for Label and reused for most text, while the entry
            // and picker ask for their own control type's Micro size.
            double microLabelSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));

            // The strip starts LightGrey; its triggers recolour it when the item's Status matches
            // Pending, Ready or Partial, and any other status leaves the default colour.
            var statusBar = new BoxView
            {
                BackgroundColor = (Color)FindResource("LightGrey")
            };
            Grid.SetColumn(statusBar, 0);
            Grid.SetRowSpan(statusBar, 4);
            statusBar.Triggers.Add(CreateStatusTrigger(typeof(BoxView), new Binding("Status"), "Pending", "LightGrey"));
            statusBar.Triggers.Add(CreateStatusTrigger(typeof(BoxView), new Binding("Status"), "Ready", "Success"));
            statusBar.Triggers.Add(CreateStatusTrigger(typeof(BoxView), new Binding("Status"), "Partial", "Warning"));

            // The icon and the document mask share one FormattedString, so both sit on one line
            // and tail truncation cuts them as a single run of text.
            var iconSpan = new Span
            {
                Text = "\uF15B ",
                TextColor = (Color)FindResource("LightGrey"),
                Style = (Style)FindResource("FontAwesomeSpan"),
                FontSize = microLabelSize
            };

            var documentSpan = new Span();
            documentSpan.SetBinding(Span.TextProperty, "DocMask");
            documentSpan.TextColor = (Color)FindResource("LightGrey");
            documentSpan.FontSize = microLabelSize;
            documentSpan.FontFamily = (string)FindResource("RobotoLight");

            var documentLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalTextAlignment = TextAlignment.Center,
                FormattedText = new FormattedString
                {
                    Spans = { iconSpan, documentSpan }
                }
            };
            Grid.SetRow(documentLabel, 0);
            Grid.SetColumn(documentLabel, 0);

            var descriptionLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold,
                FontSize = microLabelSize
            };
            descriptionLabel.SetBinding(Label.TextProperty, "Description");
            Grid.SetColumn(descriptionLabel, 0);
            Grid.SetRow(descriptionLabel, 1);

            // The negative horizontal margins of 8 and 5 let the checkbox overlap its neighbours,
            // pulling the "Sincronizar" label close to the box.
            var syncCheckBox = new CheckBox
            {
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(-8, 0, -5, 0)
            };
            syncCheckBox.SetBinding(CheckBox.IsCheckedProperty, "Sync");

            var syncStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Children =
                {
                    syncCheckBox,
                    new Label
                    {
                        Text = "Sincronizar",
                        FontSize = microLabelSize,
                        VerticalOptions = LayoutOptions.Center
                    }
                }
            };
            // Only the row is set, so the stack stays in column 0 of row 2, the same cell as
            // volumesLabel, which is end-aligned and therefore sits at the right edge beside the
            // entry in column 1.
            Grid.SetRow(syncStack, 2);

            var volumesLabel = new Label
            {
                Text = "Volumes",
                FontAttributes = FontAttributes.Bold,
                FontSize = microLabelSize,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(volumesLabel, 2);

            // Padding, select-all-on-focus and border thickness are attached properties of
            // StandardEntry, so they are set with SetValue after construction.
            var volumesEntry = new StandardEntry
            {
                Margin = new Thickness(0),
                Placeholder = "1",
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Entry)),
                BorderColor = (Color)FindResource("Accent"),
                HorizontalTextAlignment = TextAlignment.End,
                Keyboard = Keyboard.Numeric
            };
            volumesEntry.SetValue(StandardEntry.PaddingProperty, new Thickness(5, 0));
            volumesEntry.SetValue(StandardEntry.SelectAllOnFocusProperty, true);
            volumesEntry.SetValue(StandardEntry.BorderThicknessProperty, 1);
            // Volumes passes through the "Integer" converter from resources; if that key is in
            // neither dictionary, FindResource throws while the view is built.
            volumesEntry.SetBinding(Entry.TextProperty, new Binding("Volumes", converter: (IValueConverter)FindResource("Integer")));
            volumesEntry.Behaviors.Add(new NumbersOnly());
            Grid.SetRow(volumesEntry, 2);
            Grid.SetColumn(volumesEntry, 1);

            // The picker's SelectedItem is bound to the same Status path the status strip's
            // triggers read.
            var picker = new EnumPicker<PickingStatusEnum>
            {
                StyleId = "picker",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TitleColor = (Color)FindResource("Accent"),
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Picker)),
                HorizontalTextAlignment = TextAlignment.Center,
                HeightRequest = 25,
                Title = "Estado"
            };
            picker.SetBinding(EnumPicker<PickingStatusEnum>.SelectedItemProperty, "Status");

            // The tap command is bound with the picker as source, so tapping the arrow glyph runs
            // the picker's own OpenCommand and the arrow works as the dropdown button.
            var openGesture = new TapGestureRecognizer();
            openGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("OpenCommand", source: picker));

            var arrowLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontFamily = (string)FindResource("FontAwesomeSolid"),
                Text = "\uF107",
                Margin = new Thickness(0, 0, 5, 0),
                HorizontalOptions = LayoutOptions.End
            };
            arrowLabel.GestureRecognizers.Add(openGesture);

            var statusPanel = new PancakeView
            {
                Padding = new Thickness(0),
                BackgroundColor = (Color)FindResource("LightGrey"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = new CornerRadius(25),
                Content = new Grid
                {
                    Children = { picker, arrowLabel }
                }
            };
            Grid.SetRow(statusPanel, 0);
            Grid.SetColumn(statusPanel, 1);
            Grid.SetRowSpan(statusPanel, 2);
            // These triggers read the picker's SelectedItem directly instead of the item, so the
            // panel colour follows whatever the picker currently shows.
            statusPanel.Triggers.Add(CreateStatusTrigger(typeof(PancakeView), new Binding("SelectedItem", source: picker), "Pending", "LightGrey"));
            statusPanel.Triggers.Add(CreateStatusTrigger(typeof(PancakeView), new Binding("SelectedItem", source: picker), "Ready", "Success"));
            statusPanel.Triggers.Add(CreateStatusTrigger(typeof(PancakeView), new Binding("SelectedItem", source: picker), "Partial", "Warning"));

            // The icon starts as the down arrow; the trigger below finds the nearest Expander
            // ancestor and switches to the up arrow while IsExpanded is true.
            var expandIcon = new Image
            {
                Source = CreateArrowIcon("\uF107"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(expandIcon, 0);
            Grid.SetColumn(expandIcon, 2);
            Grid.SetRowSpan(expandIcon, 3);

            var expandedTrigger = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("IsExpanded", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(Xamarin.CommunityToolkit.UI.Views.Expander))),
                Value = "True"
            };
            // This icon source is created once here and held by the setter, so the same instance
            // is applied each time the expander opens.
            expandedTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = CreateArrowIcon("\uF106") });
            expandIcon.Triggers.Add(expandedTrigger);

            // Rows are 20, auto and 22 units high, and columns are star, 80 and 30 wide: text on
            // the left, status and volumes in the middle, the arrow spanning all three rows on the
            // right.
            var header = new Grid
            {
                Margin = new Thickness(0, 10),
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = 20 },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 22 }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 80 },
                    new ColumnDefinition { Width = 30 }
                },
                Children = { documentLabel, descriptionLabel, syncStack, volumesLabel, volumesEntry, statusPanel, expandIcon }
            };

            // The template calls LoadPickingGroupTemplate whenever the expander needs its content,
            // so the body is built lazily per expansion rather than here.
            var expander = new Xamarin.CommunityToolkit.UI.Views.Expander
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                Header = header,
                ContentTemplate = new DataTemplate(LoadPickingGroupTemplate)
            };
            // Column 1 places the expander beside the 5-unit status strip in column 0 of itemGrid.
            Grid.SetColumn(expander, 1);

            var itemGrid = new Grid
            {
                RowSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 5 },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto }
                },
                Children = { statusBar, expander }
            };

            // The shadow is produced by calling the markup extension's ProvideValue with no
            // service provider, as XAML would when applying it to the card.
            var card = new PancakeView
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(10),
                Shadow = new ShadowMarkupExtension { Color = Color.Red, Offset = new Point(1, 1) }.ProvideValue(null),
                CornerRadius = new CornerRadius(10),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = itemGrid
            };

            // The outer Frame has zero padding, margin and corner radius, so the PancakeView card
            // alone decides the visible shape.
            return new Frame
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                CornerRadius = 0f,
                Content = card
            };
        }

        /// <summary>
        /// Builds a trigger that sets BackgroundColor to the resource named by colorKey while the
        /// binding equals status; for example, ("Ready", "Success") paints the element with the
        /// Success colour when the bound value is Ready. The colour is looked up once, when the
        /// trigger is created.
        /// </summary>
        private DataTrigger CreateStatusTrigger(Type targetType, BindingBase binding, string status, string colorKey)
        {
            var trigger = new DataTrigger(targetType)
            {
                Binding = binding,
                Value = status
            };
            trigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = FindResource(colorKey) });
            return trigger;
        }

        /// <summary>
        /// Returns a new FontAwesome Solid glyph image in the Accent colour on each call, so the
        /// collapsed and expanded icons are separate sources.
        /// </summary>
        private FontImageSource CreateArrowIcon(string glyph)
        {
            return new FontImageSource
            {
                FontFamily = (string)FindResource("FontAwesomeSolid"),
                Glyph = glyph,
                Color = (Color)FindResource("Accent")
            };
        }

        /// <summary>
        /// Looks in the page's own Resources first so page-level entries override application ones;
        /// a key absent from both makes the application dictionary's indexer throw.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
