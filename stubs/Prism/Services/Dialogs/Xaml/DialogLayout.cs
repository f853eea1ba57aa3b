// Stand-in for Prism's DialogLayout attached properties; a dialog here fills its modal page, so the
// values are only kept.
using Xamarin.Forms;

namespace Prism.Services.Dialogs.Xaml
{
    public static class DialogLayout
    {
        public static readonly BindableProperty RelativeWidthRequestProperty =
            BindableProperty.CreateAttached("RelativeWidthRequest", typeof(double?), typeof(DialogLayout), null);

        public static readonly BindableProperty RelativeHeightRequestProperty =
            BindableProperty.CreateAttached("RelativeHeightRequest", typeof(double?), typeof(DialogLayout), null);

        /// <summary>
        /// In Prism a true value closes the dialog when its background is tapped; in this stub the
        /// value is only stored and nothing acts on it.
        /// </summary>
        public static readonly BindableProperty CloseOnBackgroundTappedProperty =
            BindableProperty.CreateAttached("CloseOnBackgroundTapped", typeof(bool?), typeof(DialogLayout), null);

        public static double? GetRelativeWidthRequest(BindableObject bindable)
        {
            return (double?)bindable.GetValue(RelativeWidthRequestProperty);
        }

        public static void SetRelativeWidthRequest(BindableObject bindable, double? value)
        {
            bindable.SetValue(RelativeWidthRequestProperty, value);
        }

        public static double? GetRelativeHeightRequest(BindableObject bindable)
        {
            return (double?)bindable.GetValue(RelativeHeightRequestProperty);
        }

        public static void SetRelativeHeightRequest(BindableObject bindable, double? value)
        {
            bindable.SetValue(RelativeHeightRequestProperty, value);
        }

        public static bool? GetCloseOnBackgroundTapped(BindableObject bindable)
        {
            return (bool?)bindable.GetValue(CloseOnBackgroundTappedProperty);
        }

        public static void SetCloseOnBackgroundTapped(BindableObject bindable, bool? value)
        {
            bindable.SetValue(CloseOnBackgroundTappedProperty, value);
        }
    }
}
