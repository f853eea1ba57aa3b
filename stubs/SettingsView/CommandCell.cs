// Stand-in for AiForms SettingsView's CommandCell: a Button with the title (in TitleColor) that runs
// Command with CommandParameter, a Label with ValueText, and the description below.
using System.Windows.Input;
using Xamarin.Forms;

namespace AiForms.Renderers
{
    public class CommandCell : CellBase
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(CommandCell));

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(CommandCell));

        public static readonly BindableProperty ValueTextProperty = BindableProperty.Create(nameof(ValueText), typeof(string), typeof(CommandCell));

        public static readonly BindableProperty TitleColorProperty = BindableProperty.Create(nameof(TitleColor), typeof(Color), typeof(CommandCell), Color.Default);

        public CommandCell()
        {
            // In AiForms the whole cell is the tap target that runs Command; in this stub only
            // this button runs it, and the button's text is the title.
            var button = new Button();
            button.SetBinding(Button.TextProperty, new Binding(nameof(Title), source: this));
            button.SetBinding(Button.TextColorProperty, new Binding(nameof(TitleColor), source: this));
            button.SetBinding(Button.CommandProperty, new Binding(nameof(Command), source: this));
            button.SetBinding(Button.CommandParameterProperty, new Binding(nameof(CommandParameter), source: this));
            var value = new Label { HorizontalTextAlignment = TextAlignment.End, VerticalTextAlignment = TextAlignment.Center };
            value.SetBinding(Label.TextProperty, new Binding(nameof(ValueText), source: this));
            Build(button, value);
        }

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }

        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

        public string ValueText { get => (string)GetValue(ValueTextProperty); set => SetValue(ValueTextProperty, value); }

        public Color TitleColor { get => (Color)GetValue(TitleColorProperty); set => SetValue(TitleColorProperty, value); }
    }
}
