/*
 * Converts a bound value to an absolute grid length by parsing its text as a double in the current
 * culture. Null or unparseable input yields a length of 0, and converting back returns the numeric
 * value.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Midavo.Mobile.Extensions.Converters
{
    public class GridLength : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double Num;

            double.TryParse(value?.ToString(), out Num);

            return new Xamarin.Forms.GridLength(Num);
        }

        public object ConvertBack(object value, Type Type, object parameter, CultureInfo culture)
        {
            if(value == null)
            {
                return null;
            }

            return ((global::Xamarin.Forms.GridLength)value).Value;
        }
    }
}
