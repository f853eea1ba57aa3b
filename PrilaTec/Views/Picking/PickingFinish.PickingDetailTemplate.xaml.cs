/*
 * Builds one picking-detail row as a four-column grid: a description column that stretches, then
 * three fixed-width columns for requested, picked and lacking quantities. Each label is bound by
 * property name to the row's data context. The result is returned as a plain object.
 */
using Acr.UserDialogs;
using BarcodeScanner.Mobile;
using Midavo.API.Fact.Client.Entities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views.Picking
{
    public partial class PickingFinish : ContentPage
    {
        /// <summary>
        /// Builds one detail row; every row gets its own grid and labels.
        /// </summary>
        private object LoadPickingDetailTemplate()
        {
            // The star column takes whatever the three 60-unit columns leave. For example, a
            // 360-wide row gives 180 to the description.
            Grid grid = new Grid
            {
                ColumnDefinitions = {
                                new ColumnDefinition { Width = GridLength.Star },
                                new ColumnDefinition { Width = 60 },
                                new ColumnDefinition { Width = 60 },
                                new ColumnDefinition { Width = 60 }
                            }
            };

            // Unlike the quantity labels, the description keeps default alignment, so it starts at
            // the top-left of its cell.
            Label labelDescription = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
            };
            labelDescription.SetBinding(Label.TextProperty, new Binding("Description"));
            // With no RowDefinitions, every label goes in row 0, so the row is a single line of
            // cells.
            grid.Children.Add(labelDescription, 0, 0);

            Label labelQtdRequested = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End
            };
            // n2 uses the current culture, so 1234.5 shows as "1,234.50" under en-US. RequestQtd
            // has no TargetNullValue, so a null shows as empty text.
            labelQtdRequested.SetBinding(Label.TextProperty, new Binding("RequestQtd", stringFormat: "{0:n2}"));
            grid.Children.Add(labelQtdRequested, 1, 0);

            Label labelQtdPicking = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End
            };
            // TargetNullValue applies only when PickingQtd is null; the page's "DecimalZero"
            // resource is shown instead.
            labelQtdPicking.SetBinding(Label.TextProperty, new Binding("PickingQtd", stringFormat: "{0:n2}") { TargetNullValue = FindResource("DecimalZero") });
            grid.Children.Add(labelQtdPicking, 2, 0);

            Label labelQtdLacking = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End
            };
            labelQtdLacking.SetBinding(Label.TextProperty, new Binding("LackingQtd", stringFormat: "{0:n2}") { TargetNullValue = FindResource("DecimalZero") });
            grid.Children.Add(labelQtdLacking, 3, 0);

            // Returning a fresh grid on each call keeps rows from sharing labels or bindings.
            return grid;
        }
    }
}
