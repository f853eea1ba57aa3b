/*
 * Renders a decimal into the Label it is attached to, either as plain text or as a FormattedString
 * whose fractional digits are drawn at a smaller size. All four bindable properties share one
 * change callback, so changing the number, the digit count, the format string or the mode
 * re-renders the label. Attaching records the label, copies its binding context and follows later
 * context changes, so bindings declared on the behavior resolve against the label's data.
 * Attaching does not render by itself; the label is first filled when one of the four properties
 * changes while attached.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Midavo.Mobile.Extensions.Behaviors
{
    public class DecimalFormating : Behavior<Label>
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            propertyName: "Text",
            returnType: typeof(decimal),
            declaringType: typeof(DecimalFormating),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnNumberChanged);

        public static readonly BindableProperty DecimalPlacesProperty = BindableProperty.Create(
            propertyName: "DecimalPlaces",
            returnType: typeof(int),
            declaringType: typeof(DecimalFormating),
            defaultValue: 2,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnNumberChanged);

        public static readonly BindableProperty FormatTypeProperty = BindableProperty.Create(
            propertyName: "FormatType",
            returnType: typeof(string),
            declaringType: typeof(DecimalFormating),
            defaultValue: "N",
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnNumberChanged);

        public static readonly BindableProperty IsDecimalSmallProperty = BindableProperty.Create(
            propertyName: "IsDecimalSmall",
            returnType: typeof(bool),
            declaringType: typeof(DecimalFormating),
            defaultValue: false,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnNumberChanged);

        public decimal Text
        {
            get => (decimal)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public int DecimalPlaces
        {
            get => (int)GetValue(DecimalPlacesProperty);
            set => SetValue(DecimalPlacesProperty, value);
        }

        public string FormatType
        {
            get => (string)GetValue(FormatTypeProperty);
            set => SetValue(FormatTypeProperty, value);
        }

        public bool IsDecimalSmall
        {
            get => (bool)GetValue(IsDecimalSmallProperty);
            set => SetValue(IsDecimalSmallProperty, value);
        }

        /// <summary>
        /// Set while attached and cleared on detach; the change callback treats null as not
        /// attached and does nothing.
        /// </summary>
        public Label AssociatedObject { get; private set; }

        /// <summary>
        /// Re-reads every property from the behavior rather than using the arguments, so the result
        /// does not depend on which property changed or on its old value.
        /// </summary>
        static void OnNumberChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var NewNumericFormatting = (DecimalFormating)bindable;

            if (NewNumericFormatting.AssociatedObject == null)
            {
                return;
            }
            else
            {
                if (NewNumericFormatting.IsDecimalSmall == false)
                {
                    // A fresh NumberFormatInfo carries invariant symbols, so the output uses "."
                    // and "," whatever the device culture, and NumberDecimalDigits sets the digits
                    // for formats such as "N" and "F", e.g. 1234.5 with "N" and 2 places gives
                    // "1,234.50".
                    NewNumericFormatting.AssociatedObject.Text = NewNumericFormatting.Text.ToString(NewNumericFormatting.FormatType, new NumberFormatInfo() { NumberDecimalDigits = NewNumericFormatting.DecimalPlaces });
                }
                else
                {
                    // Negative place counts are clamped to 0 so "F" gets a valid digit count; with
                    // 0 digits the string has no point and the else branch below handles it.
                    int decimalValue = NewNumericFormatting.DecimalPlaces <= 0 ? 0 : NewNumericFormatting.DecimalPlaces;

                    //convert the value to string with the desired decimal places
                    var format = NewNumericFormatting.Text.ToString("F", new NumberFormatInfo() { NumberDecimalDigits = decimalValue });

                    //after converting the value to string then we get integer and decimal both part
                    //pick the integer part and convert it to long 
                    long integerPart = 0;
                    long decimalPart = 0;
                    // The split relies on the invariant "." produced above. Example: 12.05 with 2
                    // places formats as "12.05", giving integerPart 12 and decimalPart 5, and -0.5
                    // gives "-0.50", integerPart 0 and decimalPart 50.
                    if (format.Contains("."))
                    {
                        long.TryParse(format.Substring(0, format.IndexOf(".")), out integerPart);
                        //pick the decimal part and convert it to long
                        long.TryParse(format.Substring(format.IndexOf(".") + 1), out decimalPart);
                    }
                    else
                    {
                        long.TryParse(format, out integerPart);
                        decimalPart = 0;
                    }

                    //instance of formatted text   
                    FormattedString fs = new FormattedString();
                    //insert span in the fs
                    fs.Spans.Add(new Span
                    {
                        //convert long value to string with the format type
                        // A value between -1 and 0 has integer part 0, so its sign is written here.
                        Text = (integerPart == 0 && format.StartsWith("-") ? "-" : "") + integerPart.ToString(NewNumericFormatting.FormatType + "0"),
                        FontSize = NewNumericFormatting.AssociatedObject.FontSize
                    });
                    // Uses the raw DecimalPlaces, so a zero or negative count shows only the
                    // integer span. The point and the fraction are drawn at half the label size
                    // plus one, e.g. 20 becomes 11.
                    if (NewNumericFormatting.DecimalPlaces > 0)
                    {
                        //insert span in the fs
                        fs.Spans.Add(new Span
                        {
                            Text = ".",
                            FontSize = (NewNumericFormatting.AssociatedObject.FontSize / 2) + 1
                        });

                        //insert span in the fs
                        fs.Spans.Add(new Span
                        {
                            //convert decimal value to string with 0 format             
                            //pad left the zeroes that the long dropped, so 12.05 keeps "05"
                            Text = decimalPart.ToString("F0").PadLeft(NewNumericFormatting.DecimalPlaces, '0').Substring(0, NewNumericFormatting.DecimalPlaces),
                            FontSize = (NewNumericFormatting.AssociatedObject.FontSize / 2) + 1
                        });
                    }
                    //assign fs to our label formatted                  
                    NewNumericFormatting.AssociatedObject.FormattedText = fs;

                }
            }
        }

        /// <summary>
        /// Copies the label's current context immediately, because the event subscribed below only
        /// fires on later changes.
        /// </summary>
        protected override void OnAttachedTo(Label bindable)
        {
            base.OnAttachedTo(bindable);

            AssociatedObject = bindable;

            if (bindable.BindingContext != null)
            {
                BindingContext = bindable.BindingContext;
            }

            bindable.BindingContextChanged += OnBindingContextChanged;
        }

        /// <summary>
        /// Unsubscribes before clearing AssociatedObject, so later property changes stop reaching
        /// the label.
        /// </summary>
        protected override void OnDetachingFrom(Label bindable)
        {
            base.OnDetachingFrom(bindable);

            bindable.BindingContextChanged -= OnBindingContextChanged;

            AssociatedObject = null;
        }

        /// <summary>
        /// The behavior's own context hook also lands here, so whatever triggers it, the context is
        /// reset to the label's.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            BindingContext = AssociatedObject.BindingContext;
        }

        /// <summary>
        /// Forwards the label's BindingContextChanged event into the override above.
        /// </summary>
        void OnBindingContextChanged(object sender, EventArgs e)
        {
            OnBindingContextChanged();
        }
    }
}
