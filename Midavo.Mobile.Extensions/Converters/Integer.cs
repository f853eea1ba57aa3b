using System;
using System.Globalization;
using Xamarin.Forms;

namespace Midavo.Mobile.Extensions.Converters
{
    /// <summary>
    /// Shows a number as an entry's text and reads the typed text back as an int, both in the
    /// binding's culture.
    /// </summary>
    public class Integer : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null gives empty text, so the entry shows its placeholder.
            return System.Convert.ToString(value, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Empty or unreadable text gives null: a nullable source is cleared, while the binding
            // leaves a plain int source as it was.
            return int.TryParse(value as string, NumberStyles.Integer, culture, out int result) ? (object)result : null;
        }
    }
}
