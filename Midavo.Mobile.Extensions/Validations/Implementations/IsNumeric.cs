/*
 * Passes when every character of the value's text is a digit, and also passes for null.
 */
using System.Linq;
using Xamarin.Forms;

namespace Midavo.Mobile.Extensions.Validations.Implementations
{
    public class IsNumeric : BindableObject, IValidator
    {
        public string Message { get; set; } = "O valor deve ser um número";

        public bool Check(object value)
        {
            if (value == null) return true;
            // No sign, decimal point or space is allowed, so "-3" and "1.5" fail, while an empty
            // string passes.
            var check = value?.ToString()?.All(char.IsDigit);
            if (check == null) return true;
            return (bool)check;
        }
    }
}
