/*
 * Passes when the value compares below ValueToCompare; null and values that are not IComparable
 * pass.
 */
using Xamarin.Forms;
using System;

namespace Midavo.Mobile.Extensions.Validations.Implementations
{
    public class LessThan : BindableObject, IValidator
    {
        public string Message { get; set; } = "Valor inválido";

        public static BindableProperty ValueToCompareProperty = BindableProperty.Create(
            "ValueToCompare",
            typeof(object),
            typeof(LessThan),
            default(object),
            BindingMode.OneWay);

        public object ValueToCompare
        {
            get => GetValue(ValueToCompareProperty);
            set => SetValue(ValueToCompareProperty, value);
        }

        public bool Check(object value)
        {
            var val = value as IComparable;
            if (val == null) return true;
            // Uses the value's own CompareTo, so both sides need compatible types. 2 against 3
            // passes, and 3 against 3 fails.
            return val.CompareTo(ValueToCompare) < 0;
        }
    }

}
