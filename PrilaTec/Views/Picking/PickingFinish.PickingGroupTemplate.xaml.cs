/*
 * Builds in code the view for one picking group: a header grid, then a stack that repeats a detail
 * view for each entry of the bound Details collection. The header's first row shows the bound
 * Quantity; its second row holds the captions for article, ordered, picked and missing. Both
 * bindings resolve against whatever BindingContext the returned container receives. The method
 * returns object, which fits the Func<object> that DataTemplate accepts.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views.Picking {
    public partial class PickingFinish : ContentPage {
        private object LoadPickingGroupTemplate() {
            var container = new StackLayout {
                Margin = new Thickness(10, 0, 10, 10)
            };

            // The star column takes whatever width is left for the article caption, and the other
            // three get a fixed 60 units each. No rows are declared, so the Grid adds rows as
            // children use rows 0 and 1.
            var header = new Grid {
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("*, 60, 60, 60")
            };

            var quantityText = new FormattedString();
            quantityText.Spans.Add(new Span {
                Text = "Quantidade: ",
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
            });
            // This span's text is bound to the Quantity value of the group, while the span before
            // it is fixed text.
            var quantitySpan = new Span {
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
            };
            quantitySpan.SetBinding(Span.TextProperty, "Quantity");
            quantityText.Spans.Add(quantitySpan);

            var quantityLabel = new Label {
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FormattedText = quantityText
            };
            Grid.SetRow(quantityLabel, 0);
            Grid.SetColumn(quantityLabel, 0);
            // Spanning all four columns centres the quantity line across the whole header rather
            // than just the star column.
            Grid.SetColumnSpan(quantityLabel, 4);
            header.Children.Add(quantityLabel);

            var articleLabel = new Label {
                Text = "Artigo",
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetColumn(articleLabel, 0);
            Grid.SetRow(articleLabel, 1);
            header.Children.Add(articleLabel);

            var orderedLabel = new Label {
                Text = "Pedido",
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetColumn(orderedLabel, 1);
            Grid.SetRow(orderedLabel, 1);
            header.Children.Add(orderedLabel);

            var pickedLabel = new Label {
                Text = "Picking",
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetColumn(pickedLabel, 2);
            Grid.SetRow(pickedLabel, 1);
            header.Children.Add(pickedLabel);

            var missingLabel = new Label {
                Text = "Falta",
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetColumn(missingLabel, 3);
            Grid.SetRow(missingLabel, 1);
            header.Children.Add(missingLabel);

            container.Children.Add(header);

            var details = new StackLayout();
            // BindableLayout adds one child view for each item in Details.
            details.SetBinding(BindableLayout.ItemsSourceProperty, "Details");
            // LoadPickingDetailTemplate is called once per item, and each view it returns gets
            // that item as its BindingContext.
            BindableLayout.SetItemTemplate(details, new DataTemplate(this.LoadPickingDetailTemplate));
            container.Children.Add(details);

            return container;
        }
    }
}
