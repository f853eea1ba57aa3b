/*
 * A text span drawn underlined in blue that runs a bindable command, with an optional parameter,
 * when it is tapped.
 */
namespace Midavo.Mobile.Extensions.Renders
{
    using System.Windows.Input;
    using Xamarin.Forms;

    public class HyperlinkSpan : Span
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create("Command",
            typeof(ICommand),
            typeof(HyperlinkSpan),
            null);

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        // Property for CommandParameter
        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create("CommandParameter",
            typeof(object),
            typeof(HyperlinkSpan),
            null);

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public HyperlinkSpan()
        {
            // These are local values set at construction, so a later assignment of TextDecorations
            // or TextColor replaces them.
            TextDecorations = TextDecorations.Underline;
            TextColor = Color.Blue;

            var tapGestureRecognizer = new TapGestureRecognizer();
            // Command and CommandParameter are read when the tap happens, so bindings that resolve
            // after construction still take effect.
            tapGestureRecognizer.Tapped += (s, e) =>
            {
                // Command is optional. With none bound, or when CanExecute(CommandParameter) returns
                // false, a tap does nothing.
                if (Command != null && Command.CanExecute(CommandParameter))
                {
                    Command.Execute(CommandParameter);
                }
            };
            // The recognizer is added once per instance, and CanExecute is asked again on each tap
            // rather than remembered.
            GestureRecognizers.Add(tapGestureRecognizer);
        }
    }
}
