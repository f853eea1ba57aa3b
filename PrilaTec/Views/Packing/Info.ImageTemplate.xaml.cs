/*
 * Builds, in code, the view shown for each photo in the packing info page's image list: a 100 by
 * 100 grid with the photo filling it and a 25-unit bottom bar of tappable icons. Every tap
 * forwards the item to a command looked up on the binding context of the page element named
 * llImgs, so item views never hold command logic. The ImageTemplate helper reads colours, fonts
 * and converters through FindResource, page resources first and then application resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace PrilaTec.Views.Packing
{
    public partial class Info : ContentPage
    {
        /// <summary>
        /// Holds the owning page so the template can reach its resources and its llImgs element
        /// when building views.
        /// </summary>
        private sealed class ImageTemplate
        {
            private readonly Info page;

            internal ImageTemplate(Info page)
            {
                this.page = page;
            }

            /// <summary>
            /// Page-level entries win over application-wide ones with the same key; a key missing
            /// from both makes the application dictionary's indexer throw.
            /// </summary>
            private object FindResource(string key)
            {
                if (page.Resources != null && page.Resources.TryGetValue(key, out object value))
                    return value;
                return Application.Current.Resources[key];
            }

            /// <summary>
            /// Each call builds a new, separate view tree, so it can be called once per list item
            /// without views being shared between items.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Row 0 takes all height left after the fixed 25-unit row 1, which holds the icon
                // bar; the two 50-star columns split the width evenly.
                Grid gImg = new Grid
                {
                    WidthRequest = 100,
                    HeightRequest = 100,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Star },
                        new RowDefinition { Height = new GridLength(25) }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) }
                    },
                    Margin = 10
                };

                FFImageLoading.Forms.CachedImage img = new FFImageLoading.Forms.CachedImage
                {
                    WidthRequest = 100,
                    HeightRequest = 100,
                    DownsampleToViewSize = true,
                    FadeAnimationEnabled = true
                };
                // The item's URL property drives the image, and downsampling keeps the decoded
                // bitmap near the 100 by 100 view size.
                img.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, "URL");
                Grid.SetColumnSpan(img, 2);
                // Spanning both rows and columns puts the photo under the icon bar instead of
                // above it.
                Grid.SetRowSpan(img, 2);
                TapGestureRecognizer tapImg = new TapGestureRecognizer();
                // Path and source point at the list element's BindingContext rather than the item,
                // so the command comes from the page's view model. The item itself (".") is sent
                // as the parameter. The element is looked up when this method runs.
                tapImg.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.EditImgCommand", source: page.FindByName("llImgs")));
                tapImg.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                img.GestureRecognizers.Add(tapImg);
                gImg.Children.Add(img);

                // Added after the image so it is drawn over the bottom row at half opacity, behind
                // the icons added later.
                BoxView bvSync = new BoxView();
                // Visibility runs through the NegateBoolean converter on the item's Sync, the same
                // binding the two icons below use, so strip and icons appear and disappear
                // together.
                bvSync.SetBinding(VisualElement.IsVisibleProperty, new Binding("Sync", converter: (IValueConverter)FindResource("NegateBoolean")));
                Grid.SetRow(bvSync, 1);
                Grid.SetColumn(bvSync, 0);
                Grid.SetColumnSpan(bvSync, 2);
                bvSync.Opacity = .5;
                bvSync.BackgroundColor = (Color)FindResource("AppBackground");
                gImg.Children.Add(bvSync);

                Xamarin.Forms.Label iconShowImg = new Xamarin.Forms.Label();
                iconShowImg.SetBinding(VisualElement.IsVisibleProperty, new Binding("Sync", converter: (IValueConverter)FindResource("NegateBoolean")));
                iconShowImg.Padding = new Thickness(10, 3);
                Grid.SetRow(iconShowImg, 1);
                Grid.SetColumn(iconShowImg, 0);
                iconShowImg.Text = "\uF304";
                iconShowImg.FontFamily = (string)FindResource("FontAwesomeSolid");
                iconShowImg.TextColor = (Color)FindResource("Warning");
                iconShowImg.VerticalOptions = LayoutOptions.Center;
                // Uses the same edit command as tapping the photo itself.
                TapGestureRecognizer tapShowImg = new TapGestureRecognizer();
                tapShowImg.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.EditImgCommand", source: page.FindByName("llImgs")));
                tapShowImg.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                iconShowImg.GestureRecognizers.Add(tapShowImg);
                gImg.Children.Add(iconShowImg);

                Xamarin.Forms.Label iconRemoveImg = new Xamarin.Forms.Label();
                iconRemoveImg.SetBinding(VisualElement.IsVisibleProperty, new Binding("Sync", converter: (IValueConverter)FindResource("NegateBoolean")));
                iconRemoveImg.Padding = new Thickness(10, 3);
                Grid.SetRow(iconRemoveImg, 1);
                Grid.SetColumn(iconRemoveImg, 1);
                iconRemoveImg.Text = "\uF2ED";
                iconRemoveImg.FontFamily = (string)FindResource("FontAwesomeSolid");
                iconRemoveImg.TextColor = (Color)FindResource("Danger");
                iconRemoveImg.VerticalOptions = LayoutOptions.Center;
                iconRemoveImg.HorizontalOptions = LayoutOptions.FillAndExpand;
                // FillAndExpand with end alignment pushes the glyph to the right edge of its
                // column.
                iconRemoveImg.HorizontalTextAlignment = TextAlignment.End;
                TapGestureRecognizer tapRemoveImg = new TapGestureRecognizer();
                tapRemoveImg.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.RemoveImgCommand", source: page.FindByName("llImgs")));
                tapRemoveImg.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                iconRemoveImg.GestureRecognizers.Add(tapRemoveImg);
                gImg.Children.Add(iconRemoveImg);

                Xamarin.Forms.Label iconCloudImg = new Xamarin.Forms.Label();
                // Starts hidden; only the trigger below can show it.
                iconCloudImg.IsVisible = false;
                Grid.SetRow(iconCloudImg, 1);
                Grid.SetColumn(iconCloudImg, 0);
                Grid.SetColumnSpan(iconCloudImg, 2);
                iconCloudImg.Text = "\uF2F1";
                iconCloudImg.FontFamily = (string)FindResource("FontAwesomeSolid");
                iconCloudImg.TextColor = (Color)FindResource("Info");
                iconCloudImg.VerticalOptions = LayoutOptions.Center;
                iconCloudImg.HorizontalOptions = LayoutOptions.FillAndExpand;
                iconCloudImg.HorizontalTextAlignment = TextAlignment.Center;

                // Shown only while the line is synced and the photo is not, so one photo can be sent
                // again after its upload failed.
                MultiTrigger cloudTrigger = new MultiTrigger(typeof(Xamarin.Forms.Label));
                // A MultiTrigger applies this setter only while every condition holds, and
                // restores the hidden state once any condition stops matching.
                cloudTrigger.Setters.Add(new Setter
                {
                    Property = VisualElement.IsVisibleProperty,
                    Value = true
                });
                cloudTrigger.Conditions.Add(new BindingCondition
                {
                    Binding = new Binding("BindingContext.Packing.Sync", source: page.FindByName("llImgs")),
                    Value = "true"
                });
                cloudTrigger.Conditions.Add(new BindingCondition
                {
                    Binding = new Binding("Sync"),
                    Value = "False"
                });
                iconCloudImg.Triggers.Add(cloudTrigger);

                TapGestureRecognizer tapCloudImg = new TapGestureRecognizer();
                // Tapping passes the item to SyncImageCommand, again resolved on the page view
                // model.
                tapCloudImg.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SyncImageCommand", source: page.FindByName("llImgs")));
                tapCloudImg.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                iconCloudImg.GestureRecognizers.Add(tapCloudImg);
                gImg.Children.Add(iconCloudImg);

                // The grid is returned as object, carrying all five children and their bindings.
                return gImg;
            }
        }
    }
}
