/*
 * A single-line text entry with bindable styling values (input and border color, corner radius,
 * border thickness, padding) and two behavior flags, SelectAllOnFocus and HideKeyboard. The class
 * only stores these values and defaults both flags to false; nothing in it reads them. It also
 * sets a starting height of 40 and turns an empty new text into null before the base text-change
 * handling runs.
 */
namespace Midavo.Mobile.Extensions.Renders
{
    using Midavo.Extensions;
    using Xamarin.Forms;

    public class StandardEntry : Entry
    {
        /// <summary>
        /// Every property here binds OneWay, so a bound source sets it and changes made on the
        /// control are not written back.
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

        /// <summary>
        /// The default padding is 5 on every side. RoundedEntry replaces it with 10 horizontally
        /// and 0 vertically.
        /// </summary>
        public static BindableProperty PaddingProperty = BindableProperty.Create(
            nameof(Padding),
            typeof(Thickness),
            typeof(StandardEntry),
            defaultValue: new Thickness(5d),
            BindingMode.OneWay);

        public static BindableProperty SelectAllOnFocusProperty = BindableProperty.Create(
            nameof(SelectAllOnFocus),
            typeof(bool),
            typeof(StandardEntry),
            defaultValue: false,
            BindingMode.OneWay);

        public static BindableProperty HideKeyboardProperty = BindableProperty.Create(
            nameof(HideKeyboard),
            typeof(bool),
            typeof(StandardEntry),
            defaultValue: false,
            BindingMode.OneWay);

        public StandardEntry()
        {
            // This matches the starting height that PickerEntry sets. RoundedEntry keeps it, since
            // it does not set HeightRequest.
            HeightRequest = 40;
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

        public bool SelectAllOnFocus
        {
            get { return (bool)GetValue(SelectAllOnFocusProperty); }
            set { SetValue(SelectAllOnFocusProperty, value); }
        }

        public bool HideKeyboard
        {
            get { return (bool)GetValue(HideKeyboardProperty); }
            set { SetValue(HideKeyboardProperty, value); }
        }

        protected override void OnTextChanged(string oldValue, string newValue)
        {
            // Only the new value is mapped, so an empty new text reaches the base as null. For
            // example, clearing "ab" passes ("ab", null). The old value passes through unchanged,
            // so a change from empty still reports "" as the old text.
            base.OnTextChanged(oldValue, newValue == string.Empty ? null : newValue);
        }
    }
}
