/*
 * Checks the value's text against the Format pattern; unlike the comparison validators, null or
 * empty input fails.
 */
using System.Text.RegularExpressions;

namespace Midavo.Mobile.Extensions.Validations.Implementations
{
    public class Regex : IValidator
    {
        public string Format { get; set; }

        public string Message { get; set; } = "Formato Inválido";

        public bool Check(object value)
        {
            if (string.IsNullOrEmpty(value?.ToString())) return false;
            if (string.IsNullOrEmpty(Format)) return false;

            // Match searches anywhere in the text, so checking the whole value needs ^ and $ in
            // Format; an invalid pattern throws ArgumentException.
            Match match = System.Text.RegularExpressions.Regex.Match(value.ToString(), Format);
            if (match.Success)
                return true;
            else
                return false; 
        }
    }
}
