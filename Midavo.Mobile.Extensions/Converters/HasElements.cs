using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Midavo.Mobile.Extensions.Converters
{
    /// <summary>
    /// True when the value is a collection holding at least one item.
    /// </summary>
    public class HasElements : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null, or a value that is not a collection, has no elements.
            return value is IEnumerable items && items.Cast<object>().Any();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
