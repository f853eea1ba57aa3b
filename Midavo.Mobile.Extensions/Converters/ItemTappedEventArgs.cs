using System;
using System.Globalization;
using Xamarin.Forms;

namespace Midavo.Mobile.Extensions.Converters
{
    /// <summary>
    /// Unwraps the tapped item from a list's ItemTappedEventArgs and throws ArgumentException for
    /// any other value; converting back is not supported.
    /// </summary>
    public class ItemTappedEventArgs : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Xamarin.Forms.ItemTappedEventArgs args == false) throw new ArgumentException("Expected value to be of type ItemTappedEventArgs", nameof(value));
            
            return args.Item;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
