/*
 * Exercises the shared extension helpers with xUnit facts: numeric helpers (percent, truncation,
 * abbreviation, twips), copying objects into clones and expandos, JSON and XML round trips,
 * password hashing, SQL parameters and small string helpers. Each fact stands alone and reads no
 * state from the others. The constructor pins the thread culture to invariant, so formatted text
 * such as "2.5K" or "0.50" uses a dot whatever the machine's culture.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Midavo.Extensions;
using Xunit;

namespace PrilaTec.Tests
{
    /// <summary>
    /// Clone is expected to work on this class, while Plain, which lacks this attribute, is
    /// expected to make Clone throw ArgumentException.
    /// </summary>
    [Serializable]
    public class Sample
    {
        public string Name { get; set; }
        public int Qty { get; set; }
        public DateTime When { get; set; }
        public Kind Kind { get; set; }
    }

    public class Plain
    {
    }

    public enum Kind
    {
        [Description("Primeiro")] First,
        Second
    }

    public class ExtensionsTests
    {
        public ExtensionsTests()
        {
            // xUnit builds a new instance for each fact, so this runs before every one of them;
            // without it the abbreviation and JSON checks would depend on the machine's culture.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void PercentRoundsAndGivesZeroForEmptyTotals()
        {
            // The receiver is the total: 37 of 200 is 18.5, and the expected 19 shows that a half
            // rounds up rather than to the even number.
            Assert.Equal(19, 200.Percent(37));
            Assert.Equal(50, 4m.Percent(2m));
            // A zero total gives 0 instead of dividing by zero, and a zero part of a nonzero total
            // also gives 0.
            Assert.Equal(0, 0.Percent(5));
            Assert.Equal(0, 10.Percent(0));
        }

        [Fact]
        public void TruncateDropsDigitsWithoutRoundingAndChecksPlaces()
        {
            Assert.Equal(12.34m, 12.3456m.TruncateWithoutRounding(2));
            // Truncation goes toward zero: -12.9 becomes -12, not the -13 that flooring would
            // give.
            Assert.Equal(-12m, (-12.9m).TruncateWithoutRounding(0));
            // 29 places is one more than the 28 fractional digits a decimal can hold, so it is
            // rejected.
            Assert.Throws<ArgumentOutOfRangeException>(() => 1m.TruncateWithoutRounding(29));
        }

        [Fact]
        public void AbreviationPicksTheSuffixByThreshold()
        {
            Assert.Equal("999", 999.Abreviation());
            // 2500 is at least a thousand, so it is divided to 2.5 with K; 1234567 becomes 1.23
            // with M, showing at most two decimals with trailing zeros dropped.
            Assert.Equal("2.5K", 2500.Abreviation());
            Assert.Equal("1.23M", 1234567.Abreviation());
            // The double literal is needed because 3000000000 does not fit in an int.
            Assert.Equal("3B", 3000000000d.Abreviation());
            Assert.Equal("1T", 1000000000000d.Abreviation());
            // A value below every threshold gets no suffix and keeps two fixed decimals, unlike
            // the suffixed values above.
            Assert.Equal("0.50", 0.5d.Abreviation());
        }

        [Fact]
        public void CloneCopiesIntoANewObject()
        {
            // The non-ASCII text checks that the copy keeps characters outside ASCII intact.
            var source = new Sample { Name = "Ação 5€ 木", Qty = 3 };
            var copy = source.Clone();
            Assert.NotSame(source, copy);
            Assert.Equal("Ação 5€ 木", copy.Name);
            Assert.Equal(3, copy.Qty);
            Assert.Throws<ArgumentException>(() => new Plain().Clone());
        }

        [Fact]
        public void ToExpandoCopiesPropertiesAndNestsAnonymousObjects()
        {
            // D is cast to string so the anonymous type has a typed null member, and the expando
            // must still hold its key. The nested anonymous object B must come back as another
            // dictionary.
            IDictionary<string, object> expando = new { A = 1, B = new { C = "x" }, D = (string)null }.ToExpando();
            Assert.Equal(1, expando["A"]);
            Assert.Equal("x", ((IDictionary<string, object>)expando["B"])["C"]);
            Assert.Null(expando["D"]);
        }

        [Fact]
        public void JsonRoundTripKeepsValuesAndWritesEnumsAsText()
        {
            var source = new Sample { Name = "a", Qty = 2, When = new DateTime(2024, 5, 6, 7, 8, 9), Kind = Kind.Second };
            var json = source.ToJSON();
            // The enum must be written as its quoted name rather than its number, and it must
            // still read back as Kind.Second.
            Assert.Contains("\"Second\"", json);
            var back = json.FromJson<Sample>();
            Assert.Equal(source.When, back.When);
            Assert.Equal(Kind.Second, back.Kind);
            Assert.Equal(2, back.Qty);
        }

        [Fact]
        public void XmlRoundTripKeepsValues()
        {
            var xml = new Sample { Name = "b", Qty = 7 }.ToXML();
            // With no encoding given, ToXML declares UTF-8.
            Assert.Contains("encoding=\"utf-8\"", xml);
            var back = xml.FromXML<Sample>();
            Assert.Equal("b", back.Name);
            Assert.Equal(7, back.Qty);

            // A custom root reuses its serializer instead of generating another assembly each call.
            new Sample().ToXML(Encoding.UTF8, "Item");
            // The assemblies are counted only after a first call with the custom root, so a second
            // call that generated a new serializer would make the count grow.
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().Length;
            Assert.Contains("<Item", new Sample().ToXML(Encoding.UTF8, "Item"));
            Assert.Equal(assemblies, AppDomain.CurrentDomain.GetAssemblies().Length);
        }

        [Fact]
        public void PasswordHashChecksTheRightPasswordOnly()
        {
            var hash = "segredo".HashPassword();
            // Hashing the same password twice gives different text, yet CheckPassword accepts the
            // right password, refuses a wrong one and returns false for a string that is not a
            // hash.
            Assert.NotEqual(hash, "segredo".HashPassword());
            Assert.True(hash.CheckPassword("segredo"));
            Assert.False(hash.CheckPassword("errado"));
            Assert.False("not a hash".CheckPassword("segredo"));
            // An empty password gives null rather than a hash.
            Assert.Null("".HashPassword());
        }

        [Fact]
        public void TwipsBecomePixels()
        {
            // 2880 twips at 1440 per inch is 2 inches, and at 96 DPI that is 192 pixels.
            Assert.Equal(192, 2880.TwipsToPixels(96));
        }

        [Fact]
        public void AddWithValueOrNullSendsDbNull()
        {
            var command = new SqlCommand();
            // A null value is stored as DBNull.Value, which SqlCommand needs in order to send SQL
            // NULL. The overload with a direction also sets it on the parameter.
            command.Parameters.AddWithValueOrNull("@a", null);
            command.Parameters.AddWithValueOrNull("@b", 5, ParameterDirection.InputOutput);
            Assert.Equal(DBNull.Value, command.Parameters["@a"].Value);
            Assert.Equal(5, command.Parameters["@b"].Value);
            Assert.Equal(ParameterDirection.InputOutput, command.Parameters["@b"].Direction);
        }

        [Fact]
        public void StringHelpers()
        {
            // Random is called on an empty receiver with a length of 20. Shuffle must keep that
            // length and keep every character a letter or digit.
            var id = "".Random(20).Shuffle();
            Assert.Equal(20, id.Length);
            Assert.True(id.All(char.IsLetterOrDigit));
            Assert.True("5601234567890".IsNumeric());
            // One letter is enough to make the text non-numeric.
            Assert.False("56A1".IsNumeric());
        }
    }
}
