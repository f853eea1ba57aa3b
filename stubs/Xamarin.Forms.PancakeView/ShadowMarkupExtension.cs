// Stand-in for Xamarin.Forms.PancakeView's ShadowMarkupExtension: {pc:ShadowMarkup Color=…,
// Offset='1,1', BlurRadius=…} in XAML, or ProvideValue(null) in code, gives a DropShadow.
using System;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms.PancakeView
{
    public class ShadowMarkupExtension : BindableObject, IMarkupExtension<DropShadow>
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(ShadowMarkupExtension), Color.Black);

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }

        public Point Offset { get; set; }

        public float BlurRadius { get; set; }

        /// <summary>
        /// A new DropShadow with this extension's values; the service provider is not used.
        /// </summary>
        public DropShadow ProvideValue(IServiceProvider serviceProvider)
        {
            return new DropShadow { Color = Color, Offset = Offset, BlurRadius = BlurRadius };
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
