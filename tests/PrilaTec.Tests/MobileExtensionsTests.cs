/*
 * Unit checks for the mobile extension library's value converters, validators, validation
 * behaviors, formatting behaviors and custom controls. The constructor sets the culture to
 * invariant and initializes the host platform, so Xamarin.Forms controls, bindings and the
 * dispatch loop work without a device. Converters are called directly through To and Back.
 * Validators are attached to Entry fields by Field and gathered in a Group. Controls are checked
 * by setting properties and reading back the text, spans, indices or command calls they produce.
 * Row is a bound source whose setter raises a change only for a new value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Midavo.Mobile.Extensions.Renders;
using Midavo.Mobile.Extensions.Validations;
using Xamarin.Forms;
using Xunit;
using B = Midavo.Mobile.Extensions.Behaviors;
using C = Midavo.Mobile.Extensions.Converters;
using V = Midavo.Mobile.Extensions.Validations.Implementations;

namespace PrilaTec.Tests
{
    public class MobileExtensionsTests
    {
        /// <summary>
        /// Closed has no Description, so the picker is expected to list its plain name.
        /// </summary>
        public enum Stage
        {
            [Description("Pendente")] Pending,
            [Description("Pronta")] Ready,
            Closed
        }

        /// <summary>
        /// A bound row that, like Prism's SetProperty, raises a change only for a new value.
        /// </summary>
        public class Row : INotifyPropertyChanged
        {
            decimal? _Qty;
            DateTime? _When;
            public event PropertyChangedEventHandler PropertyChanged;
            public decimal? Qty { get => _Qty; set => Set(ref _Qty, value); }
            public DateTime? When { get => _When; set => Set(ref _When, value); }
            /// <summary>
            /// Volumes raises no change, so its binding only carries values from the entry to the
            /// row.
            /// </summary>
            public int Volumes { get; set; }

            void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
            {
                // Equal values return early. A converter writing back the value the row already
                // holds therefore raises no change, and the entry keeps the text as it was typed.
                if (EqualityComparer<T>.Default.Equals(field, value)) return;
                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            }
        }

        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public MobileExtensionsTests()
        {
            Thread.CurrentThread.CurrentCulture = Inv;
            Thread.CurrentThread.CurrentUICulture = Inv;
            // Initializes the host platform so that the controls created in each fact work.
            FormsHost.Platform.Init();
        }

        /// <summary>
        /// Both helpers call the converter with invariant culture unless Back is given another, so
        /// number text below uses a dot unless the culture is pt-PT.
        /// </summary>
        static object To(IValueConverter c, object value) => c.Convert(value, typeof(object), null, Inv);

        static object Back(IValueConverter c, object value, CultureInfo culture = null) =>
            c.ConvertBack(value, typeof(object), null, culture ?? Inv);

        /// <summary>
        /// Each validator is added to a Validation behavior tied to the group, which is then
        /// attached to an Entry holding the given text. The field therefore reports to the group
        /// when the group validates.
        /// </summary>
        static Entry Field(Group group, string text, params IValidator[] validators)
        {
            var validation = new B.Validation { ValidationGroup = group };
            validators.ToList().ForEach(validation.Validators.Add);
            var entry = new Entry { Text = text };
            entry.Behaviors.Add(validation);
            return entry;
        }

        [Fact]
        public void NegateBooleanGivesTheOpposite()
        {
            Assert.Equal(false, To(new C.NegateBoolean(), true));
            Assert.Equal(true, To(new C.NegateBoolean(), false));
        }

        [Fact]
        public void IsNothingAndIsNotNothingTellNullApart()
        {
            Assert.Equal(true, To(new C.IsNothing(), null));
            // Only null counts as nothing; an empty string and 0m are values.
            Assert.Equal(false, To(new C.IsNothing(), ""));
            Assert.Equal(false, To(new C.IsNotNothing(), null));
            Assert.Equal(true, To(new C.IsNotNothing(), 0m));
        }

        [Fact]
        public void IsNotEmptyIsFalseForNullAndBlankText()
        {
            Assert.Equal(false, To(new C.IsNotEmpty(), null));
            // Whitespace-only text counts as empty.
            Assert.Equal(false, To(new C.IsNotEmpty(), "  "));
            Assert.Equal(true, To(new C.IsNotEmpty(), "Erro"));
        }

        [Fact]
        public void HasElementsAndHasNoElementsLookAtTheItems()
        {
            Assert.Equal(true, To(new C.HasElements(), new List<int> { 1 }));
            Assert.Equal(false, To(new C.HasElements(), new List<int>()));
            // A null collection counts as having no elements, so HasElements is false and
            // HasNoElements is true for it.
            Assert.Equal(false, To(new C.HasElements(), null));
            Assert.Equal(false, To(new C.HasNoElements(), new[] { "a" }));
            Assert.Equal(true, To(new C.HasNoElements(), new List<int>()));
            Assert.Equal(true, To(new C.HasNoElements(), null));
        }

        [Fact]
        public void NumberConvertersOnAnEntryKeepTypedTextAndClearOnlyNullableSources()
        {
            var pt = new CultureInfo("pt-PT");
            // pt-PT uses a comma as its decimal separator, both when formatting and when parsing
            // back.
            Assert.Equal("2,5", new C.Decimal().Convert(2.5m, typeof(string), null, pt));
            Assert.Equal(2.5m, Back(new C.Decimal(), "2,5", pt));
            // The Integer converter cannot parse "1.5" and gives null instead of throwing.
            Assert.Null(Back(new C.Integer(), "1.5"));

            var row = new Row { Qty = 2m, Volumes = 3 };
            var qty = new Entry { BindingContext = row };
            qty.SetBinding(Entry.TextProperty, new Binding("Qty", converter: new C.Decimal()));
            var volumes = new Entry { BindingContext = row };
            volumes.SetBinding(Entry.TextProperty, new Binding("Volumes", converter: new C.Integer()));
            Assert.Equal("2", qty.Text);

            // "2." parses to 2, which equals Qty, so Row raises no change and the entry is not
            // rewritten to "2" while the user is still typing.
            qty.Text = "2.";
            Assert.Equal("2.", qty.Text);
            qty.Text = "2.5";
            Assert.Equal(2.5m, row.Qty);
            // Empty text clears the nullable Qty to null.
            qty.Text = "";
            Assert.Null(row.Qty);

            volumes.Text = "7";
            Assert.Equal(7, row.Volumes);
            // Volumes is an int that cannot be null, so empty text leaves it at 7.
            volumes.Text = "";
            Assert.Equal(7, row.Volumes);
        }

        [Fact]
        public void TimeSpanShowsHoursMinutesAndSecondsAndNothingForNull()
        {
            Assert.Equal("01:15:30", To(new C.TimeSpan(), new TimeSpan(1, 15, 30)));
            // One day and 3 hours show as 27 hours, so the hours are not wrapped at 24.
            Assert.Equal("27:05:09", To(new C.TimeSpan(), new TimeSpan(1, 3, 5, 9)));
            Assert.Null(To(new C.TimeSpan(), null));
        }

        [Fact]
        public void RequiredFailsOnNullBlankAndEmptyCollections()
        {
            var required = new V.Required();
            Assert.False(required.Check(null));
            Assert.False(required.Check(" "));
            Assert.False(required.Check(new List<int>()));
            Assert.False(required.Check(Enumerable.Empty<int>()));
            // 0 is a present value and passes. Both an empty list and a bare empty enumerable
            // fail, so the check does not depend on the type being a list.
            Assert.True(required.Check(0));
            Assert.True(required.Check("a"));
        }

        [Fact]
        public void IsNumericAcceptsDigitsOnlyAndPassesNull()
        {
            var numeric = new V.IsNumeric();
            Assert.True(numeric.Check("0123"));
            // Null passes, leaving missing values to Required. A sign or a decimal point fails
            // because only digits are allowed.
            Assert.True(numeric.Check(null));
            Assert.False(numeric.Check("-1"));
            Assert.False(numeric.Check("1.5"));
        }

        [Fact]
        public void ComparisonsCheckAgainstValueToCompareAndPassNonComparables()
        {
            Assert.True(new V.GreaterThan { ValueToCompare = 5 }.Check(6));
            Assert.False(new V.GreaterThan { ValueToCompare = 5 }.Check(5));
            Assert.True(new V.GreaterThanOrEqual { ValueToCompare = 5 }.Check(5));
            Assert.False(new V.GreaterThanOrEqual { ValueToCompare = 5 }.Check(4));
            Assert.True(new V.LessThan { ValueToCompare = 5 }.Check(4));
            Assert.False(new V.LessThan { ValueToCompare = 5 }.Check(5));
            Assert.True(new V.LessThanOrEqual { ValueToCompare = 5 }.Check(5));
            Assert.False(new V.LessThanOrEqual { ValueToCompare = 5 }.Check(6));
            // Null is not comparable, so the comparison passes instead of failing.
            Assert.True(new V.GreaterThan { ValueToCompare = 5 }.Check(null));
        }

        [Fact]
        public void RegexFailsOnEmptyValueOrFormat()
        {
            Assert.True(new V.Regex { Format = @"^\d{3}$" }.Check("123"));
            Assert.False(new V.Regex { Format = @"^\d{3}$" }.Check("1234"));
            Assert.False(new V.Regex { Format = @"^\d{3}$" }.Check(""));
            // A Regex with no Format fails even for text that would match.
            Assert.False(new V.Regex().Check("123"));
        }

        [Fact]
        public void GroupGathersFailingMessagesInOrder()
        {
            var group = new Group();
            var name = Field(group, "", new V.Required { Message = "Nome" });
            // "1.5" passes Required but fails IsNumeric. The messages therefore come out as "Nome"
            // then "Número", one per failing field in the order the fields were added, joined by a
            // newline.
            var qty = Field(group, "1.5", new V.Required { Message = "Qtd" }, new V.IsNumeric { Message = "Número" });

            group.ForceValidate();
            Assert.False(group.IsValid);
            Assert.Equal(2, group.TotalErros);
            Assert.Equal("Nome\nNúmero", group.ErrorMessage);

            name.Text = "Ana";
            qty.Text = "15";
            // The texts were changed after ForceValidate, so Update must reevaluate the fields. It
            // then clears Erros and leaves an empty string, not null, as the message.
            group.Update();
            Assert.True(group.IsValid);
            Assert.Empty(group.Erros);
            Assert.Equal("", group.ErrorMessage);
        }

        [Fact]
        public void InactiveValidationReportsValid()
        {
            var validation = new B.Validation();
            validation.Validators.Add(new V.Required { Message = "Nome" });
            new Entry().Behaviors.Add(validation);
            // The entry has no text, so Required fails and its message becomes the behavior's
            // Message.
            Assert.False(validation.Validate());
            Assert.Equal("Nome", validation.Message);

            // Turning the behavior off reports valid and clears the message even though the entry
            // is still empty.
            validation.IsActive = false;
            Assert.True(validation.IsValid);
            Assert.Equal("", validation.Message);
        }

        [Fact]
        public void DecimalFormatingWritesTheFormattedNumber()
        {
            var label = new Label();
            var format = new B.DecimalFormating();
            label.Behaviors.Add(format);
            format.Text = 1234.5m;
            // By default the value gets two decimals and a thousands separator. With DecimalPlaces
            // set to 0, 1234.5 becomes 1,235, so a half rounds up here.
            Assert.Equal("1,234.50", label.Text);
            format.DecimalPlaces = 0;
            Assert.Equal("1,235", label.Text);
        }

        [Fact]
        public void DecimalFormatingSmallPutsTheFractionInHalfSizeSpans()
        {
            var label = new Label { FontSize = 20 };
            // The small-fraction mode splits the number into integer, separator and fraction
            // spans. The integer part keeps the label's size of 20, while the separator and the
            // fraction get 11.
            var format = new B.DecimalFormating { IsDecimalSmall = true };
            label.Behaviors.Add(format);
            format.Text = 1234.5m;
            var spans = label.FormattedText.Spans;
            Assert.Equal(new[] { "1,234", ".", "50" }, spans.Select(s => s.Text));
            Assert.Equal(new[] { 20d, 11d, 11d }, spans.Select(s => s.FontSize));

            // The fraction keeps its leading zero ("05"), and for -0.5 the sign stays on the
            // integer part as "-0".
            format.Text = 12.05m;
            Assert.Equal(new[] { "12", ".", "05" }, label.FormattedText.Spans.Select(s => s.Text));
            format.Text = -0.5m;
            Assert.Equal(new[] { "-0", ".", "50" }, label.FormattedText.Spans.Select(s => s.Text));
        }

        [Fact]
        public void NumbersOnlyStripsLeadingZerosAndLeavesBlankAndSignedText()
        {
            var entry = new Entry();
            entry.Behaviors.Add(new B.NumbersOnly());
            // Leading zeros are stripped, but an all-zero text keeps one zero. Signed and blank
            // text are left as they are.
            entry.Text = "007";
            Assert.Equal("7", entry.Text);
            entry.Text = "000";
            Assert.Equal("0", entry.Text);
            entry.Text = "-5";
            Assert.Equal("-5", entry.Text);
            entry.Text = " ";
            Assert.Equal(" ", entry.Text);
        }

        [Fact]
        public void NumbersOnlyDropsATypedNonDigit()
        {
            var entry = new Entry();
            entry.Behaviors.Add(new B.NumbersOnly());
            entry.Text = "12a";
            Assert.Equal("12", entry.Text);
            // The non-digit is removed wherever it stands, not only at the end.
            entry.Text = "1a2";
            Assert.Equal("12", entry.Text);
        }

        [Fact]
        public void EnumPickerListsDescriptionsAndKeepsTheSelectionInStep()
        {
            var picker = new EnumPicker<Stage>();
            // The items follow declaration order, using each member's Description or else its
            // name.
            Assert.Equal(new[] { "Pendente", "Pronta", "Closed" }, picker.Items);

            picker.SelectedIndex = 1;
            Assert.Equal(Stage.Ready, picker.SelectedItem);
            picker.SelectedItem = Stage.Closed;
            Assert.Equal(2, picker.SelectedIndex);
            // Clearing SelectedItem sets the index to -1, and the selection stays null.
            picker.SelectedItem = null;
            Assert.Equal(-1, picker.SelectedIndex);
            Assert.Null(picker.SelectedItem);
        }

        [Fact]
        public void DatePickerEntryFollowsABoundNullableDate()
        {
            var row = new Row();
            var picker = new DatePickerEntry { Format = "dd/MM/yyyy" };
            picker.SetBinding(DatePickerEntry.NullableDateProperty, nameof(Row.When));
            // The first context has a null When, so switching to another row whose When is also
            // null must show the placeholder text in Format.
            picker.BindingContext = row;
            picker.BindingContext = new Row();
            Assert.Equal("Selecionar...", picker.Format);

            row.When = new DateTime(2026, 3, 4);
            // Moving back to a row that has a date restores the picker's own format and copies the
            // date.
            picker.BindingContext = row;
            Assert.Equal(new DateTime(2026, 3, 4), picker.Date);
            Assert.Equal("dd/MM/yyyy", picker.Format);
            // A change raised on the host loop must reach the picker's Date through the binding.
            FormsHost.Platform.Loop.Send(_ => row.When = new DateTime(2026, 5, 6), null);
            Assert.Equal(new DateTime(2026, 5, 6), picker.Date);
        }

        [Fact]
        public void HyperlinksPassTheirParameterToCanExecute()
        {
            int tapped = 0;
            // The command only runs when the parameter passes n > 0. The taps on the label
            // (parameter 2) and on the span (parameter 3) both run, so tapped adds up to 5, which
            // shows each sends its own parameter.
            var label = new HyperlinkLabel { Command = new Command<int>(n => tapped += n, n => n > 0), CommandParameter = 2 };
            ((TapGestureRecognizer)label.GestureRecognizers[0]).SendTapped(label);
            var span = new HyperlinkSpan { Command = label.Command, CommandParameter = 3 };
            ((TapGestureRecognizer)span.GestureRecognizers[0]).SendTapped(label);
            Assert.Equal(5, tapped);
        }
    }
}
