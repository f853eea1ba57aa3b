/*
 * Formats a number as text within a digit budget. The parameter serves both as the most integer
 * characters shown and as the decimal places kept, and defaults to 2.
 */
using System;
using System.Globalization;
using Xamarin.Forms;


namespace Midavo.Mobile.Extensions.Converters
{
    public class NumericTextMaxLength : IValueConverter
    {
        #region IValueConverter Implementation
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed int parameter is used; a string parameter falls back to 2.
            int decimals = parameter as int? ?? 2;
            // Null is treated as 0.
            value = value ?? 0;

            //if it fails, let them break...
            if (decimal.TryParse(value.ToString(), out decimal typeValue))
            {
                //check if the rounding of the number would be longer than the max length they want
                if (((int)decimal.Round(typeValue, 0)).ToString().Length > decimals)
                {
                    // The check above compares the rounded integer's text, sign included, with the
                    // budget: with 2, 1234.5 rounds to 1235, four characters, giving "99+", and
                    // -123 gives "-99".
                    var maxValueAsString = new String('9', decimals);
                    if (typeValue < 0)
                    {
                        return "-" + maxValueAsString.TrimStart('-');
                    }
                    else
                    {
                        return maxValueAsString + "+";
                    }
                }
            }

            // Unparseable input leaves typeValue at 0 and gives "0"; otherwise 3.14159 with 2
            // gives "3.14".
            return Math.Round(typeValue, decimals).ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
