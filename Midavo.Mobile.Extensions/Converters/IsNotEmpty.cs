using System;
using System.Globalization;
using Xamarin.Forms;

namespace Midavo.Mobile.Extensions.Converters
{
    /// <summary>
    /// The opposite of IsEmpty: true when the text, trimmed, has characters.
    /// </summary>
    public class IsNotEmpty : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)new IsEmpty().Convert(value, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
