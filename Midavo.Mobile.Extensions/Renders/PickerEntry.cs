/*
 * Extends the platform picker with bindable styling values (input and border color, corner radius,
 * border thickness, padding) and a command that opens the picker. The styling values are only
 * stored here, and nothing in this class reads them. OpenCommand and Open() both open the picker
 * by giving it focus, and both do nothing when it already has focus.
 */
namespace Midavo.Mobile.Extensions.Renders
{
    using System.Windows.Input;
    using Xamarin.Forms;
    using Command = Xamarin.Forms.Command;

    public class PickerEntry : Picker
    {

        /// <summary>
        /// Every styling property binds OneWay, so a bound source sets it and changes made on the
        /// control are not written back. The defaults are transparent colors, zero radius and
        /// thickness, and a padding of 5 on every side.
        /// </summary>
        public static BindableProperty InputColorProperty = BindableProperty.Create(
            nameof(InputColor),
            typeof(Color),
            typeof(StandardEntry),
            defaultValue: Color.Transparent,
            BindingMode.OneWay);

        public static BindableProperty CornerRadiusProperty = BindableProperty.Create(
            nameof(CornerRadius),
            typeof(int),
            typeof(StandardEntry),
            defaultValue: 0,
            BindingMode.OneWay);

        public static BindableProperty BorderColorProperty = BindableProperty.Create(
            nameof(BorderColor),
            typeof(Color),
            typeof(StandardEntry),
            defaultValue: Color.Transparent,
            BindingMode.OneWay);

        public static BindableProperty BorderThicknessProperty = BindableProperty.Create(
            nameof(BorderThickness),
            typeof(int),
            typeof(StandardEntry),
            defaultValue: 0,
            BindingMode.OneWay);

        public static BindableProperty PaddingProperty = BindableProperty.Create(
            nameof(Padding),
            typeof(Thickness),
            typeof(StandardEntry),
            defaultValue: new Thickness(5d),
            BindingMode.OneWay);

        public ICommand OpenCommand { get; private set; }

        public PickerEntry()
        {
            // The starting height of 40 is the same as StandardEntry's, and a later HeightRequest
            // assignment replaces it.
            HeightRequest = 40;

            OpenCommand = new Command(
                () =>
                {
                    Open();
                },
                () =>
                {
                    // CanExecute is false while the picker has focus, so a control bound to the
                    // command sees it as unavailable while the picker is already open.
                    return !IsFocused;
                });
        }

        public int CornerRadius
        {
            get { return (int)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public int BorderThickness
        {
            get { return (int)GetValue(BorderThicknessProperty); }
            set { SetValue(BorderThicknessProperty, value); }
        }

        public Color InputColor
        {
            get { return (Color)GetValue(InputColorProperty); }
            set { SetValue(InputColorProperty, value); }
        }

        public Thickness Padding
        {
            get { return (Thickness)GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }

        public void Open()
        {
            // A disabled picker is never focused and a focused one is left alone, so repeated
            // calls have no further effect.
            if (IsEnabled && !IsFocused)
            {
                Focus();
            }
        }
    }
}
