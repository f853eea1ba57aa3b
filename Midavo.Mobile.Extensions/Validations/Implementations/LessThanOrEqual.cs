/*
 * Passes when the value compares less than or equal to ValueToCompare; null and values that are
 * not IComparable pass.
 */
using Xamarin.Forms;
using System;

namespace Midavo.Mobile.Extensions.Validations.Implementations
{
    public class LessThanOrEqual : BindableObject, IValidator
    {
        public string Message { get; set; } = "Valor inválido";

        public static BindableProperty ValueToCompareProperty = BindableProperty.Create(
            "ValueToCompare",
            typeof(object),
            typeof(LessThanOrEqual),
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
            // Equal values give 0 and pass: 3 against 3 is valid, and 4 against 3 is not. The
            // value's CompareTo needs ValueToCompare of a compatible type.
            return val.CompareTo(ValueToCompare) <= 0;
        }
    }

}
