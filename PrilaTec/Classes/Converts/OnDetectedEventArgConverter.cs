/*
 * Turns a barcode detection event into its list of results for binding; any other value, or an
 * event with no barcodes, becomes null.
 */
using BarcodeScanner.Mobile.Core;
using System;
using System.Linq;
using System.Globalization;
using Xamarin.Forms;

namespace PrilaTec.Classes.Converts
{
    public class OnDetectedEventArgConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var results = value as OnDetectedEventArg;
            // The null-conditional checks turn a missing event or a missing list into false, so an
            // empty scan binds as null and not as an empty list.
            if (results?.BarcodeResults?.Any() ?? false)
            {
                return results.BarcodeResults;
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
