// Stand-in for Xamarin.CommunityToolkit's TouchEffect: the attached touch-animation properties,
// kept as values; no animation runs here.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Effects
{
    /// <summary>
    /// Attached properties set in XAML on tiles and buttons; only stored.
    /// </summary>
    public static class TouchEffect
    {
        /// <summary>
        /// These properties only store values here, with nothing reacting to them, unlike the
        /// toolkit's TouchEffect, which animates the view and changes its background when it is
        /// touched.
        /// </summary>
        public static readonly BindableProperty AnimationDurationProperty = BindableProperty.CreateAttached("AnimationDuration", typeof(int), typeof(TouchEffect), 0);

        public static readonly BindableProperty PulseCountProperty = BindableProperty.CreateAttached("PulseCount", typeof(int), typeof(TouchEffect), 0);

        public static readonly BindableProperty NormalBackgroundColorProperty = BindableProperty.CreateAttached("NormalBackgroundColor", typeof(Color), typeof(TouchEffect), Color.Default);

        public static readonly BindableProperty PressedBackgroundColorProperty = BindableProperty.CreateAttached("PressedBackgroundColor", typeof(Color), typeof(TouchEffect), Color.Default);

        public static int GetAnimationDuration(BindableObject bindable) => (int)bindable.GetValue(AnimationDurationProperty);

        public static int GetPulseCount(BindableObject bindable) => (int)bindable.GetValue(PulseCountProperty);

        public static Color GetNormalBackgroundColor(BindableObject bindable) => (Color)bindable.GetValue(NormalBackgroundColorProperty);

        public static Color GetPressedBackgroundColor(BindableObject bindable) => (Color)bindable.GetValue(PressedBackgroundColorProperty);
    }
}
