// Stand-in for Xamarin.CommunityToolkit's NumericValidationBehavior: gives an Entry the
// InvalidStyle while its text is not a number between MinimumValue and MaximumValue.
using System.Globalization;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Behaviors
{
    /// <summary>
    /// Checks the entry's text on each change and on each change of the limits. The behaviour takes
    /// the entry's BindingContext, so MaximumValue can be bound to the entry's item.
    /// </summary>
    public class NumericValidationBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty MinimumValueProperty = BindableProperty.Create(nameof(MinimumValue), typeof(double), typeof(NumericValidationBehavior), double.NegativeInfinity,
            propertyChanged: (b, o, n) => ((NumericValidationBehavior)b).Validate());

        public static readonly BindableProperty MaximumValueProperty = BindableProperty.Create(nameof(MaximumValue), typeof(double), typeof(NumericValidationBehavior), double.PositiveInfinity,
            propertyChanged: (b, o, n) => ((NumericValidationBehavior)b).Validate());

        public static readonly BindableProperty InvalidStyleProperty = BindableProperty.Create(nameof(InvalidStyle), typeof(Style), typeof(NumericValidationBehavior));

        private Entry entry;
        private Style validStyle;

        public double MinimumValue { get => (double)GetValue(MinimumValueProperty); set => SetValue(MinimumValueProperty, value); }

        public double MaximumValue { get => (double)GetValue(MaximumValueProperty); set => SetValue(MaximumValueProperty, value); }

        public Style InvalidStyle { get => (Style)GetValue(InvalidStyleProperty); set => SetValue(InvalidStyleProperty, value); }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            entry = bindable;
            validStyle = bindable.Style;
            SetBinding(BindingContextProperty, new Binding(nameof(BindingContext), source: bindable));
            bindable.TextChanged += OnTextChanged;
            Validate();
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            RemoveBinding(BindingContextProperty);
            entry = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e) => Validate();

        private void Validate()
        {
            if (entry == null)
                return;
            bool valid = double.TryParse(entry.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out double value)
                && value >= MinimumValue && value <= MaximumValue;
            // Valid text gives the entry back the Style it had when the behaviour was attached.
            // This stub has no ValidStyle or IsValid property, unlike the toolkit's behaviour,
            // which applies ValidStyle to valid text and exposes IsValid.
            entry.Style = valid ? validStyle : InvalidStyle;
        }
    }
}
