// Stand-in for AiForms SettingsView's EntryCell: the title and an Entry two-way bound to ValueText;
// the Entry's Completed runs CompletedCommand.
using System.Windows.Input;
using Xamarin.Forms;

namespace AiForms.Renderers
{
    /// <summary>
    /// A Grid row whose Entry runs CompletedCommand on Completed, with a null parameter and only
    /// when it can execute; this cell is a Forms View, unlike AiForms, whose cells derive from
    /// Xamarin.Forms Cell.
    /// </summary>
    public class EntryCell : CellBase
    {
        public static readonly BindableProperty ValueTextProperty = BindableProperty.Create(nameof(ValueText), typeof(string), typeof(EntryCell), null, BindingMode.TwoWay);

        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(EntryCell));

        public static readonly BindableProperty TextAlignmentProperty = BindableProperty.Create(nameof(TextAlignment), typeof(TextAlignment), typeof(EntryCell), TextAlignment.End);

        public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(EntryCell), Keyboard.Default);

        public static readonly BindableProperty CompletedCommandProperty = BindableProperty.Create(nameof(CompletedCommand), typeof(ICommand), typeof(EntryCell));

        public EntryCell()
        {
            var entry = new Entry();
            entry.SetBinding(Entry.TextProperty, new Binding(nameof(ValueText), BindingMode.TwoWay, source: this));
            entry.SetBinding(Entry.PlaceholderProperty, new Binding(nameof(Placeholder), source: this));
            entry.SetBinding(Entry.HorizontalTextAlignmentProperty, new Binding(nameof(TextAlignment), source: this));
            entry.SetBinding(InputView.KeyboardProperty, new Binding(nameof(Keyboard), source: this));
            entry.Completed += (s, e) =>
            {
                if (CompletedCommand?.CanExecute(null) == true)
                    CompletedCommand.Execute(null);
            };
            Build(TitleLabel(), entry);
        }

        public string ValueText { get => (string)GetValue(ValueTextProperty); set => SetValue(ValueTextProperty, value); }

        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }

        public TextAlignment TextAlignment { get => (TextAlignment)GetValue(TextAlignmentProperty); set => SetValue(TextAlignmentProperty, value); }

        public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }

        public ICommand CompletedCommand { get => (ICommand)GetValue(CompletedCommandProperty); set => SetValue(CompletedCommandProperty, value); }
    }
}
