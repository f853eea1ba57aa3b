/*
 * Builds, in code, the view for one picking line on the PickingQuantities page and returns it as a
 * grid. Labels, entries, the switch and the status triggers bind to properties of the line set as
 * the grid's binding context. The quantity, substitute and history buttons bind to commands on the
 * page's own binding context and pass the line as their parameter. GetResource supplies fonts,
 * colors, converters and styles, looking in the page's resources before the application's. The
 * missing switch controls whether the missing-quantity entry is shown, and the swMissing_Toggled
 * handler receives its changes.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PrilaTec.Views.Picking.ViewModels;
using Prism.Navigation;
using Acr.UserDialogs;
using Xamarin.Forms.PancakeView;
using FFImageLoading.Transformations;
using FFImageLoading.Forms;
using Midavo.Mobile.Extensions.Renders;

namespace PrilaTec.Views.Picking
{
    public partial class PickingQuantities : ContentPage
    {
        /// <summary>
        /// Looks up a resource by key, preferring the page's own Resources and falling back to the
        /// application dictionary, so a page entry overrides an app-wide font, color, converter or
        /// style under the same key. The fallback uses the dictionary indexer, which throws
        /// KeyNotFoundException when the key is absent. Callers cast the result directly, so a
        /// resource of the wrong type fails with InvalidCastException while the view is being
        /// built.
        /// </summary>
        object GetResource(string key)
        {
            // The null check keeps a page without its own dictionary on the application lookup
            // instead of throwing.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Every call returns a new grid with its own controls and keeps no state between calls.
        /// The caller must set the grid's BindingContext to a picking line, because every binding
        /// below without an explicit source resolves against that line.
        /// </summary>
        View CreateQuantityView()
        {
            // Rows 0 to 3 are fixed at 25 for header, quantity, missing and status. Row 4 takes
            // the remaining height for the action buttons, and row 5 is 1 high for the separator.
            // Columns are 85 for captions, 55 for the switch and status, a star column, and 90.
            var grid = new Grid
            {
                Padding = new Thickness(10, 5),
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = 25 },
                    new RowDefinition { Height = 25 },
                    new RowDefinition { Height = 25 },
                    new RowDefinition { Height = 25 },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = 1 }
                },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = 85 },
                    new ColumnDefinition { Width = 55 },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 90 }
                }
            };

            // Header: parent description and document
            var lblParent = new Label
            {
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            lblParent.SetBinding(Label.TextProperty, new Binding("ParentDescription"));
            Grid.SetRow(lblParent, 0);
            Grid.SetColumn(lblParent, 0);
            // Spanning columns 0 to 2 with tail truncation keeps the description out of column 3,
            // which holds the document mask.
            Grid.SetColumnSpan(lblParent, 3);
            grid.Children.Add(lblParent);

            var lblDocument = new Label
            {
                LineBreakMode = LineBreakMode.HeadTruncation,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End
            };
            // Head truncation keeps the end of DocMask visible when it is wider than the 90-wide
            // column.
            lblDocument.SetBinding(Label.TextProperty, new Binding("DocMask"));
            Grid.SetRow(lblDocument, 0);
            Grid.SetColumn(lblDocument, 3);
            grid.Children.Add(lblDocument);

            // Quantity row
            var lblQuantity = new Label
            {
                Text = "Quantidade",
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                Padding = new Thickness(10, 0, 0, 0),
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(lblQuantity, 1);
            Grid.SetColumn(lblQuantity, 0);
            grid.Children.Add(lblQuantity);

            var quantityLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(quantityLayout, 1);
            // The stack covers columns 2 and 3 and leaves column 1 empty on this row. The entry's
            // FillAndExpand gives it whatever width the three buttons leave over.
            Grid.SetColumn(quantityLayout, 2);
            Grid.SetColumnSpan(quantityLayout, 2);

            var btnRemove = new ImageButton
            {
                BackgroundColor = Color.White,
                Source = new FontImageSource
                {
                    FontFamily = (string)GetResource("FontAwesomeRegular"),
                    Glyph = "\uF146",
                    Color = (Color)GetResource("Danger")
                }
            };
            // With source: this, the command path resolves on the page's BindingContext rather
            // than on the line. The "." parameter binding passes the line itself, so the command
            // knows which line to change.
            btnRemove.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.RemoveQtdCommand", source: this));
            btnRemove.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));
            quantityLayout.Children.Add(btnRemove);

            var entryQuantity = new StandardEntry();
            // Entry text binds two-way by default, so typed text goes back through the Decimal
            // converter into PickingQtd. While the text is empty, the placeholder shows
            // RemainingQtd.
            entryQuantity.SetBinding(Entry.TextProperty, new Binding("PickingQtd", converter: (IValueConverter)GetResource("Decimal")));
            entryQuantity.SetBinding(Entry.PlaceholderProperty, new Binding("RemainingQtd"));
            entryQuantity.BorderColor = (Color)GetResource("Accent");
            entryQuantity.SetValue(StandardEntry.PaddingProperty, new Thickness(5, 0));
            entryQuantity.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Entry));
            entryQuantity.HorizontalOptions = LayoutOptions.FillAndExpand;
            entryQuantity.SetValue(StandardEntry.BorderThicknessProperty, 1);
            entryQuantity.HorizontalTextAlignment = TextAlignment.End;
            entryQuantity.Keyboard = Keyboard.Numeric;
            quantityLayout.Children.Add(entryQuantity);

            var btnAdd = new ImageButton
            {
                BackgroundColor = Color.White,
                Source = new FontImageSource
                {
                    FontFamily = (string)GetResource("FontAwesomeRegular"),
                    Glyph = "\uF0FE",
                    Color = (Color)GetResource("Success")
                }
            };
            // Same page-command and line-parameter pattern as the remove button, using
            // AddQtdCommand.
            btnAdd.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.AddQtdCommand", source: this));
            btnAdd.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));
            quantityLayout.Children.Add(btnAdd);

            var btnTotal = new ImageButton
            {
                BackgroundColor = Color.White,
                Source = new FontImageSource
                {
                    FontFamily = (string)GetResource("FontAwesomeRegular"),
                    Glyph = "\uF14A",
                    Color = (Color)GetResource("Info")
                }
            };
            // Same pattern again, using TotalQtdCommand.
            btnTotal.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.TotalQtdCommand", source: this));
            btnTotal.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));
            quantityLayout.Children.Add(btnTotal);

            grid.Children.Add(quantityLayout);

            // Missing row
            var lblMissing = new Label
            {
                Text = "Em Falta",
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                Padding = new Thickness(10, 0, 0, 0),
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(lblMissing, 2);
            Grid.SetColumn(lblMissing, 0);
            grid.Children.Add(lblMissing);

            var swMissing = new Xamarin.Forms.Switch
            {
                StyleId = "swMissing",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(swMissing, 2);
            Grid.SetColumn(swMissing, 1);
            // OneTime reads IsLacking once, when the binding context arrives. After that, user
            // toggles do not write back to IsLacking and later changes to IsLacking do not move
            // the switch, so every toggle reaches the line only through the Toggled handler.
            swMissing.SetBinding(Xamarin.Forms.Switch.IsToggledProperty, new Binding("IsLacking", BindingMode.OneTime));
            // The binding applies its value when the cell gets its line, after this subscription;
            // the handler passes over a line already lacking, so that value does not reach
            // ToggleMissing as a user action.
            swMissing.Toggled += swMissing_Toggled;
            grid.Children.Add(swMissing);

            var entryMissing = new StandardEntry();
            // While LackingQtd gives no text, the placeholder shows MissingQtd. Typed text flows
            // back into LackingQtd through the Decimal converter.
            entryMissing.SetBinding(Entry.PlaceholderProperty, new Binding("MissingQtd"));
            entryMissing.SetBinding(Entry.TextProperty, new Binding("LackingQtd", converter: (IValueConverter)GetResource("Decimal")));
            Grid.SetRow(entryMissing, 2);
            Grid.SetColumn(entryMissing, 2);
            Grid.SetColumnSpan(entryMissing, 2);
            entryMissing.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Entry));
            entryMissing.BorderColor = (Color)GetResource("Accent");
            entryMissing.SetValue(StandardEntry.BorderThicknessProperty, 1);
            entryMissing.HorizontalTextAlignment = TextAlignment.End;
            entryMissing.Keyboard = Keyboard.Numeric;
            // Binding visibility straight to the switch shows the entry when the switch is on and
            // hides it when off, without a round trip through the line.
            entryMissing.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsToggled", source: swMissing));
            grid.Children.Add(entryMissing);

            // Status row
            var lblStatusCaption = new Label
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Text = "Estado:",
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                Padding = new Thickness(10, 0, 0, 0),
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(lblStatusCaption, 3);
            Grid.SetColumn(lblStatusCaption, 0);
            grid.Children.Add(lblStatusCaption);

            // The label shows "Pendente" in its default color whenever Status matches none of the
            // three triggers below. Each trigger applies its text and color while Status equals
            // its value and reverts once Status stops matching.
            var lblStatus = new Label
            {
                Text = "Pendente",
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(lblStatus, 3);
            Grid.SetColumn(lblStatus, 1);

            // For example, Status "Partial" shows "Parcial" in the Warning color, and Status
            // "Finished" shows "Finalizado" in the Success color.
            var partialTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("Status"), Value = "Partial" };
            partialTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "Parcial" });
            partialTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = GetResource("Warning") });
            lblStatus.Triggers.Add(partialTrigger);

            var finishedTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("Status"), Value = "Finished" };
            finishedTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "Finalizado" });
            finishedTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = GetResource("Success") });
            lblStatus.Triggers.Add(finishedTrigger);

            // Status "Lacking" shows "Em falta" in the Danger color.
            var lackingTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("Status"), Value = "Lacking" };
            lackingTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "Em falta" });
            lackingTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = GetResource("Danger") });
            lblStatus.Triggers.Add(lackingTrigger);

            grid.Children.Add(lblStatus);

            var lblRequested = new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(lblRequested, 3);
            Grid.SetColumn(lblRequested, 2);
            Grid.SetColumnSpan(lblRequested, 2);

            // The first span is a fixed caption and the second carries the bound value, so the
            // label reads "Quantidade Pedida: " followed by RequestQtd on one line.
            var requestedText = new FormattedString();
            requestedText.Spans.Add(new Span
            {
                Text = "Quantidade Pedida: ",
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
            });
            var spanRequestedQtd = new Span
            {
                StyleId = "spanRequestedQtd",
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
            };
            spanRequestedQtd.SetBinding(Span.TextProperty, new Binding("RequestQtd"));
            requestedText.Spans.Add(spanRequestedQtd);
            lblRequested.FormattedText = requestedText;
            grid.Children.Add(lblRequested);

            // Actions
            var btnSubstitutes = new Button();
            // NegateBoolean inverts Manual, so the substitutes button is shown only for lines
            // whose Manual is false.
            btnSubstitutes.SetBinding(VisualElement.IsVisibleProperty, new Binding("Manual", converter: (IValueConverter)GetResource("NegateBoolean")));
            btnSubstitutes.SetBinding(Button.CommandProperty, new Binding("BindingContext.SubstitutesCommand", source: this));
            btnSubstitutes.SetBinding(Button.CommandParameterProperty, new Binding("."));
            btnSubstitutes.Text = "Artigos substitutos";
            btnSubstitutes.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Button));
            btnSubstitutes.VerticalOptions = LayoutOptions.Center;
            btnSubstitutes.TextTransform = TextTransform.None;
            btnSubstitutes.HorizontalOptions = LayoutOptions.Center;
            // Both action buttons occupy row 4 across all four columns. Centering this one and
            // right-aligning the history button lets them share that area.
            Grid.SetRow(btnSubstitutes, 4);
            Grid.SetColumn(btnSubstitutes, 0);
            Grid.SetColumnSpan(btnSubstitutes, 4);
            btnSubstitutes.HeightRequest = 25;
            btnSubstitutes.Padding = new Thickness(15, 0);
            btnSubstitutes.ImageSource = new FontImageSource
            {
                Glyph = "\uF362",
                FontFamily = (string)GetResource("FontAwesomeSolid"),
                Color = (Color)GetResource("AccentLight"),
                Size = Device.GetNamedSize(NamedSize.Small, typeof(Button))
            };
            grid.Children.Add(btnSubstitutes);

            var btnHistory = new Button();
            btnHistory.SetBinding(Button.CommandProperty, new Binding("BindingContext.HistoryCommand", source: this));
            btnHistory.SetBinding(Button.CommandParameterProperty, new Binding("."));
            btnHistory.Text = "Historico";
            btnHistory.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Button));
            btnHistory.VerticalOptions = LayoutOptions.Center;
            btnHistory.TextTransform = TextTransform.None;
            btnHistory.HorizontalOptions = LayoutOptions.End;
            Grid.SetRow(btnHistory, 4);
            Grid.SetColumn(btnHistory, 0);
            Grid.SetColumnSpan(btnHistory, 4);
            btnHistory.HeightRequest = 25;
            btnHistory.Padding = new Thickness(15, 0);
            // The SuccessBtw style is applied after the text, size and padding are set. In
            // Xamarin.Forms, values set directly on the button take precedence over the style's
            // setters for the same properties.
            btnHistory.Style = (Style)GetResource("SuccessBtw");
            btnHistory.ImageSource = new FontImageSource
            {
                Glyph = "\uF1DA",
                FontFamily = (string)GetResource("FontAwesomeSolid"),
                Color = (Color)GetResource("AppTextColor"),
                Size = Device.GetNamedSize(NamedSize.Small, typeof(Button))
            };
            grid.Children.Add(btnHistory);

            // Separator
            var separator = new BoxView { BackgroundColor = (Color)GetResource("Accent") };
            Grid.SetRow(separator, 5);
            // The separator uses the 1-high row 5 and spans all four columns, drawing a line under
            // each picking line.
            Grid.SetColumnSpan(separator, 4);
            grid.Children.Add(separator);

            // The grid is returned without a BindingContext. Its bindings stay unresolved until
            // the caller assigns a line, and the page-sourced command bindings also depend on the
            // page having a context.
            return grid;
        }
    }
}
