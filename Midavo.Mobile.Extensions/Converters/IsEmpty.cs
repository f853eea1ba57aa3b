/*
 * Returns true when the value is null or its text is empty or only whitespace, e.g. "  " gives
 * true; converting back is not supported.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Midavo.Mobile.Extensions.Converters
{
    public class IsEmpty : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string s = value?.ToString()?.Trim();
            return string.IsNullOrEmpty(s);
        }

        public object ConvertBack(object value, Type Type, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
