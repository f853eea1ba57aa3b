using System;
using System.Globalization;
using Xamarin.Forms;

namespace Midavo.Mobile.Extensions.Converters
{
    /// <summary>
    /// Shortens text for display: a string longer than the integer parameter is cut to that many
    /// characters plus "...", e.g. "Hello world" with 5 gives "Hello...".
    /// </summary>
    public class MaxLength : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text = value as string;
            int length = 0;
            if (Int32.TryParse(parameter?.ToString(), out int intValue))
            {
                length = intValue;
            }

            // Missing, unparseable or non-positive limits pass the text through unchanged, as do
            // null and empty text; a value that is not a string arrives as null.
            if (string.IsNullOrEmpty(text) || length <= 0)
            {
                return text;
            }

            if (text.Length > length)
            {
                return text.Substring(0, length) + "...";
            }
            else
            {
                return text;
            }
        }

        public object ConvertBack(object value, Type Type, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
