/*
 * Passes when the value compares greater than or equal to ValueToCompare; null and values that are
 * not IComparable pass.
 */
using Xamarin.Forms;
using System;

namespace Midavo.Mobile.Extensions.Validations.Implementations
{
    public class GreaterThanOrEqual : BindableObject, IValidator
    {
        public string Message { get; set; } = "Valor inválido";

        public static BindableProperty ValueToCompareProperty = BindableProperty.Create(
            "ValueToCompare",
            typeof(object),
            typeof(GreaterThanOrEqual),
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
            // Equal values give 0 and pass, so 3 against 3 is valid and 2 against 3 is not; the
            // value's CompareTo needs ValueToCompare of a compatible type.
            return val.CompareTo(ValueToCompare) >= 0;
        }
    }

}
