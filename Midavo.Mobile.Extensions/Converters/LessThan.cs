using System;
using System.Globalization;
using Xamarin.Forms;

namespace Midavo.Mobile.Extensions.Converters
{
    /// <summary>
    /// Returns whether the value is smaller than the converter parameter, both converted to
    /// decimal, e.g. value 3 with parameter "5" gives true. Null converts to 0, and nonnumeric text
    /// throws.
    /// </summary>
    public class LessThan : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            decimal Value = System.Convert.ToDecimal(value);
            decimal MaxValue = System.Convert.ToDecimal(parameter);

            return Value < MaxValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
