// Stand-in for AiForms SettingsView's SwitchCell: the title and a Switch two-way bound to On, with
// the description below.
using Xamarin.Forms;

namespace AiForms.Renderers
{
    public class SwitchCell : CellBase
    {
        public static readonly BindableProperty OnProperty = BindableProperty.Create(nameof(On), typeof(bool), typeof(SwitchCell), false, BindingMode.TwoWay);

        public SwitchCell()
        {
            var toggle = new Switch();
            toggle.SetBinding(Switch.IsToggledProperty, new Binding(nameof(On), BindingMode.TwoWay, source: this));
            Build(TitleLabel(), toggle);
        }

        public bool On { get => (bool)GetValue(OnProperty); set => SetValue(OnProperty, value); }
    }
}
