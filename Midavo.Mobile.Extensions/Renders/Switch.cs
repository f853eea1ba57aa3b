namespace Midavo.Mobile.Extensions.Renders
{
    using Xamarin.Forms;

    /// <summary>
    /// Switch carrying a caption and the texts of its on and off states. The platform renderer
    /// shows them; this class only stores them.
    /// </summary>
    public class Switch : Xamarin.Forms.Switch
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            nameof(Text),
            typeof(string),
            typeof(Switch),
            null);

        public static readonly BindableProperty TextOnProperty = BindableProperty.Create(
            nameof(TextOn),
            typeof(string),
            typeof(Switch),
            null);

        public static readonly BindableProperty TextOffProperty = BindableProperty.Create(
            nameof(TextOff),
            typeof(string),
            typeof(Switch),
            null);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string TextOn
        {
            get { return (string)GetValue(TextOnProperty); }
            set { SetValue(TextOnProperty, value); }
        }

        public string TextOff
        {
            get { return (string)GetValue(TextOffProperty); }
            set { SetValue(TextOffProperty, value); }
        }
    }
}
