/*
 * Passes when a value is present and not empty: not null, not a blank string and not an empty
 * collection or sequence.
 */
using System.Collections;
using System.Linq;

namespace Midavo.Mobile.Extensions.Validations.Implementations
{
    public class Required : IValidator
    {
        public string Message { get; set; } = "Campo obrigatório";

        public bool Check(object value)
        {
            switch (value)
            {
                case null:
                    return false;
                // Strings are tested first because a string is also IEnumerable; whitespace-only
                // text such as " " fails.
                case string s when string.IsNullOrWhiteSpace(s):
                    return false;
                case ICollection c when c.Count == 0:
                    return false;
                case System.Array a when a.Length == 0:
                    return false;
                // Any stops at the first item, so a lazy sequence is only started, not read to the
                // end. Values such as the number 0 fall through to default and pass.
                case IEnumerable e when !e.Cast<object>().Any():
                    return false;
                default:
                    return true;
            }
        }
    }
}
