using System;
using System.Globalization;
using Xamarin.Forms;

namespace Midavo.Mobile.Extensions.Converters
{
    /// <summary>
    /// Shows a number as an entry's text and reads the typed text back as a decimal, both in the
    /// binding's culture.
    /// </summary>
    public class Decimal : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null gives empty text, so the entry shows its placeholder. No fixed places are added,
            // so a typed value that comes back from the source shows as it was typed.
            return System.Convert.ToString(value, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Empty or unreadable text gives null: a nullable source is cleared, while the binding
            // leaves a plain decimal source as it was.
            return decimal.TryParse(value as string, NumberStyles.Float, culture, out decimal result) ? (object)result : null;
        }
    }
}
