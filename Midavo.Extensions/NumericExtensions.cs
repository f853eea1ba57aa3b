using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Midavo.Extensions
{
    /// <summary>
    /// Extension methods for percentages, truncation and short number labels with K, M, B and T
    /// suffixes.
    /// </summary>
    public static class NumericExtensions
    {

        #region Percentage

        /// <summary>
        /// Computes the percentage passing this int.
        /// </summary>
        /// <param name="Total">The total.</param>
        /// <param name="Current">The Current.</param>
        /// <returns></returns>
        public static int Percent(this int Total, int Current)
        {
            return Percent((decimal)Total, (decimal)Current);
        }

        /// <summary>
        /// Computes the percentage passing this decimal.
        /// </summary>
        /// <param name="Total">The Total.</param>
        /// <param name="Current">The current.</param>
        /// <returns></returns>
        public static int Percent(this decimal Total, decimal Current)
        {
            // A zero or negative total or current yields 0, so a zero total never reaches the
            // division.
            if (Total > 0 && Current > 0)
            {
                // The ratio is rounded to a whole percent, halves away from zero, so
                // Percent(200, 37) gives 19 from 18.5.
                return (int)Math.Round((Current / Total) * 100, 0, MidpointRounding.AwayFromZero);
            }
            return 0;
        }

        /// <summary>
        /// Trunca um decimal sem arredondamento
        /// </summary>
        /// <remarks>https://stackoverflow.com/a/849533</remarks>
        /// <see cref="https://stackoverflow.com/a/849533"/>
        /// <param name="val">The decimal value to truncate</param>
        /// <param name="decimalPlaces">Number of decimal places to preserver</param>
        /// <returns>Returns decimal value</returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static decimal TruncateWithoutRounding(this decimal val, int decimalPlaces)
        {
            // Decimal supports at most 28 fractional digits, so only 0 to 28 places are accepted.
            if (decimalPlaces < 0)
            {
                throw new ArgumentOutOfRangeException("decimals", "Value must be in range 0-28.");
            }
            if (decimalPlaces > 28)
            {
                throw new ArgumentOutOfRangeException("decimals", "Value must be in range 0-28.");
            }

            if (decimalPlaces == 0)
            {
                return Math.Truncate(val);
            }
            // Only the fraction is scaled, which keeps the multiplication small; 12.3456 with 2
            // places gives 12 + 0.34 = 12.34.
            decimal int_part = Math.Truncate(val);
            decimal fract_part = val - int_part;
            // Math.Pow works in double, but powers of ten up to 10^28 convert to decimal for this
            // scaling.
            decimal powerTen = (decimal)Math.Pow(10.0, decimalPlaces);
            fract_part = Math.Truncate(fract_part * powerTen) / powerTen;

            return int_part + fract_part;
        }
        #endregion


        #region Abreviation Numeric
        /// <summary>
        /// Abreviations the specified Number.
        /// </summary>
        /// <returns>Decimal Abrevado</returns>
        public static string Abreviation(this int Number)
        {
            return Abreviation((double)Number);
        }

        /// <summary>
        /// Abreviations the specified Number.
        /// </summary>
        /// <returns></returns>
        public static string Abreviation(this decimal Number)
        {
            return Abreviation((double)Number);
        }

        /// <summary>
        /// Abreviations the specified Number.
        /// </summary>
        /// <returns></returns>
        public static string Abreviation(this float Number)
        {
            return Abreviation((double)Number);
        }

        /// <summary>
        /// Abreviations the specified Number.
        /// </summary>
        /// <returns>Decimal Abrevado</returns>
        public static string Abreviation(this double Number)
        {
            SortedDictionary<long, string> abbreviations = new SortedDictionary<long, string>
               {
                   { 1, "" },
                   { 1000, "K" },
                   { 1000000, "M" },
                   { 1000000000, "B" },
                   { 1000000000000, "T" }
               };

            // The loop walks from the largest key down, so the first threshold the absolute value
            // reaches picks the suffix.
            for (int i = abbreviations.Count - 1; i >= 0; i--)
            {
                KeyValuePair<long, string> pair = abbreviations.ElementAt(i);
                // Values with absolute value below 1 match no key and fall through to the
                // two-decimal format at the end.
                if (Math.Abs(Number) >= pair.Key)
                {
                    // 1234567 divided by 1000000 and rounded to two places gives 1.23, shown as
                    // "1.23M".
                    double Result = Math.Round(Number / pair.Key, 2);
                    // A result rounded up to a thousand moves to the next suffix, so 999999 shows "1M".
                    if (Math.Abs(Result) >= 1000 && i < abbreviations.Count - 1)
                        Result = Math.Round(Number / (pair = abbreviations.ElementAt(i + 1)).Key, 2);
                    double Decimal = Math.Round(Result - Math.Truncate(Result), 2);
                    int decchars = 0;
                    if (Math.Abs(Decimal) > 0)
                    {
                        // Trailing zeros of the fraction are dropped, so 2.50 shows one decimal as
                        // "2.5K" and a whole result shows none.
                        decchars = Decimal.ToString("0.00", CultureInfo.InvariantCulture).Split('.')?.LastOrDefault()?.TrimEnd("0")?.Length ?? 2;
                    }
                    return Result.ToString($"n{decchars}") + pair.Value;
                }
            }
            return Number.ToString("n2");
        }
        #endregion

    }
}
