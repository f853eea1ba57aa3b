using PrilaTec.Services.Notify;
using BarcodeScanner.Mobile;
using PrilaTec.ViewModels.Packing;
using Midavo.API.Fact.Client.Failures;
using Midavo.Extensions.LinqExtensions;
using Midavo.Mobile.Extensions.Extensions;
using Midavo.Mobile.Extensions.Interfaces;
using PrilaTec.Services.BarcodeScanner;
using Prism.Commands;
using Prism.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views.Packing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Read : ContentPage
    {
        private readonly IHidScanner _hidScanner;
        private readonly INotifyBarcodeReader _notifyBarcodeReader;
        private float _lastQuantity;
        private bool _animatedOnLastQuantity;
        private bool _animateTextLastQuantity;

        public Read(PacketReadCriteriaViewModel viewModel, IHidScanner hidScanner, INotifyBarcodeReader notifyBarcodeReader)
        {
            Title = "Ler dados";
            InitializeComponent();
            BindingContext = viewModel;
            _hidScanner = hidScanner;
           
            _notifyBarcodeReader = notifyBarcodeReader;
            // The handler is attached in the constructor, so every Read instance stays subscribed
            // to this reader for as long as the reader lives.
            _notifyBarcodeReader.EmmitBarcodeRead += Command_Read;
        }
       
        protected override void OnAppearing()
        {
            base.OnAppearing();
           
                #region Barcode by Bluetooth

                // Scanner setup is queued on the main thread because it takes the txbText control
                // and the page itself.
                base.Dispatcher.BeginInvokeOnMainThread(() =>
                {
                    _hidScanner.Initialize(txbText);

                    _notifyBarcodeReader.Init(this);
                });

                #endregion
            
        }

        private object FindStaticResource(string key)
        {
            // Looks in the page resources first and falls back to the application resources. A key
            // missing from both throws there, and a resource of the wrong type makes the caller's
            // cast throw.
            return Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];
        }

        /// <summary>
        /// Builds the group header view in code. The returned root is a StackLayout holding both
        /// header variants.
        /// </summary>
        private object LoadSyncGroupTemplate()
        {
            var root = new StackLayout();

            var notSyncedLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5, 5, 5, 0)
            };
            // Both header rows stay in the visual tree and are switched only by IsVisible. This
            // row shows when Key.Synced is false, through the NegateBoolean converter, and the row
            // below shows when it is true, so exactly one is visible per group.
            notSyncedLayout.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("Key.Synced", converter: (IValueConverter)FindStaticResource("NegateBoolean")));

            var warningIcon = new Label
            {
                Text = "\uF12A",
                FontFamily = (string)FindStaticResource("FontAwesomeSolid"),
                TextColor = (Color)FindStaticResource("Warning"),
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(warningIcon, 6);
            Grid.SetColumn(warningIcon, 3);
            notSyncedLayout.Children.Add(warningIcon);

            notSyncedLayout.Children.Add(new Label
            {
                Text = "Registos não sincronizados",
                TextColor = (Color)FindStaticResource("LightGrey"),
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalTextAlignment = TextAlignment.Center
            });

            root.Children.Add(notSyncedLayout);

            var syncedLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5, 5, 5, 0)
            };
            syncedLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("Key.Synced"));

            var expandCollapseTap = new TapGestureRecognizer();
            // The tap sits inside a group header whose binding context is the group, so the
            // command is taken from cvData's BindingContext (the page view model), while the
            // parameter "." passes the group itself.
            expandCollapseTap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.ExpandCollapseCommand", source: cvData));
            expandCollapseTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            // Only the synchronised header gets a tap recogniser, so only that group can be
            // expanded or collapsed.
            syncedLayout.GestureRecognizers.Add(expandCollapseTap);

            syncedLayout.Children.Add(new Label
            {
                Text = "\uF00C",
                FontFamily = (string)FindStaticResource("FontAwesomeSolid"),
                TextColor = (Color)FindStaticResource("Success"),
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                VerticalTextAlignment = TextAlignment.Center
            });

            syncedLayout.Children.Add(new Label
            {
                Text = "Registos sincronizados",
                TextColor = (Color)FindStaticResource("LightGrey"),
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            var expandIcon = new Label
            {
                Text = "\uF077",
                Margin = new Thickness(10, 0),
                FontFamily = (string)FindStaticResource("FontAwesomeSolid"),
                TextColor = (Color)FindStaticResource("Warning"),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                VerticalTextAlignment = TextAlignment.Center
            };

            // Trigger value is the string "True", not a bool. A DataTrigger converts it to the
            // type of the bound value before comparing, so it matches a bool Key.Expandaded that
            // is true and then swaps the up chevron for the down one.
            var expandedTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("Key.Expandaded"),
                Value = "True"
            };
            expandedTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "\uF078" });
            expandIcon.Triggers.Add(expandedTrigger);

            syncedLayout.Children.Add(expandIcon);

            root.Children.Add(syncedLayout);

            return root;
        }
        
    }
}
