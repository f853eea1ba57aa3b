/*
 * Keeps an Entry's text numeric by rewriting it on every change: empty or whitespace text is left
 * alone, leading zeros are stripped, and anything else that fails the check is cut down to its
 * digits.
 */
using System.Linq;
using Xamarin.Forms;

namespace Midavo.Mobile.Extensions.Behaviors
{
    public class NumbersOnly : Behavior<Entry>
    {
        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        static void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            if (string.IsNullOrWhiteSpace(args.NewTextValue))
            {
                return;
            }
            // A leading "-" lets any longer text pass unchecked, e.g. "-1a" stays, while a lone
            // "-" fails and ends up empty.
            var isValid = args.NewTextValue.ToCharArray().All(char.IsDigit) || (args.NewTextValue.Length > 1 && args.NewTextValue.StartsWith("-"));

            var newValue = args.NewTextValue;
            // "007" becomes "7" and "000" becomes "", which the next step turns into "0".
            newValue = newValue.TrimStart('0');

            if (newValue.Length == 0)
                newValue = "0";

            // Invalid text keeps only its digits, wherever the typed character was.
            ((Entry)sender).Text = isValid ? newValue : new string(newValue.Where(char.IsDigit).ToArray());
        }
    }
}
