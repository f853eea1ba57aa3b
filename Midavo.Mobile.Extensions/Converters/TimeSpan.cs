using System;
using System.Globalization;
using Xamarin.Forms;

namespace Midavo.Mobile.Extensions.Converters
{
    /// <summary>
    /// Shows a duration as hours, minutes and seconds; a day or more runs on in the hours, as
    /// "27:05:09".
    /// </summary>
    public class TimeSpan : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null gives no text, for a reading still running.
            var duration = value as System.TimeSpan?;
            return duration == null ? null : $"{(int)duration.Value.TotalHours:00}:{duration.Value:mm\\:ss}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
