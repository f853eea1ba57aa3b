// Stand-in for AiForms SettingsView's LabelCell: the title and a Label showing ValueText in
// ValueTextColor, with the description below.
using Xamarin.Forms;

namespace AiForms.Renderers
{
    /// <summary>
    /// A Grid row with a value Label; this cell is a Forms View, unlike AiForms' LabelCell, which
    /// is a Cell.
    /// </summary>
    public class LabelCell : CellBase
    {
        public static readonly BindableProperty ValueTextProperty = BindableProperty.Create(nameof(ValueText), typeof(string), typeof(LabelCell));

        public static readonly BindableProperty ValueTextColorProperty = BindableProperty.Create(nameof(ValueTextColor), typeof(Color), typeof(LabelCell), Color.Default);

        public LabelCell()
        {
            var value = new Label { HorizontalTextAlignment = TextAlignment.End, VerticalTextAlignment = TextAlignment.Center };
            value.SetBinding(Label.TextProperty, new Binding(nameof(ValueText), source: this));
            value.SetBinding(Label.TextColorProperty, new Binding(nameof(ValueTextColor), source: this));
            Build(TitleLabel(), value);
        }

        public string ValueText { get => (string)GetValue(ValueTextProperty); set => SetValue(ValueTextProperty, value); }

        public Color ValueTextColor { get => (Color)GetValue(ValueTextColorProperty); set => SetValue(ValueTextColorProperty, value); }
    }
}
