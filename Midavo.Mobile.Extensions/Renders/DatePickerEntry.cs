/*
 * Wraps the Forms DatePicker with a nullable date and styling properties. NullableDate and the
 * base Date are kept in step through OnPropertyChanged. A null date is shown by replacing Format
 * with placeholder text, while the real format waits in _format until a date returns. OpenCommand
 * and Open give the control focus.
 */
using Xamarin.Forms;
using System;
using System.Windows.Input;

namespace Midavo.Mobile.Extensions.Renders
{
    public class DatePickerEntry : DatePicker
    {
        /// <summary>
        /// Holds the Format in use before the placeholder replaced it; it stays null until a null
        /// date has been shown once.
        /// </summary>
        private string _format;

        /// <summary>
        /// InputColor, the corner radius, border and padding values are only stored here; nothing
        /// in this class reads them.
        /// </summary>
        public static BindableProperty InputColorProperty = BindableProperty.Create(
            "InputColor",
            typeof(Color),
            typeof(DatePickerEntry),
            Color.Transparent,
            BindingMode.OneWay);
        public static BindableProperty CornerRadiusProperty = BindableProperty.Create(
            "CornerRadius",
            typeof(int),
            typeof(DatePickerEntry),
            0,
            BindingMode.OneWay);
        public static BindableProperty BorderColorProperty = BindableProperty.Create(
            "BorderColor",
            typeof(Color),
            typeof(DatePickerEntry),
            Color.Transparent,
            BindingMode.OneWay);
        public static BindableProperty BorderThicknessProperty = BindableProperty.Create(
            "BorderThickness",
            typeof(int),
            typeof(DatePickerEntry),
            0,
            BindingMode.OneWay);
        public static BindableProperty PaddingProperty = BindableProperty.Create(
            "Padding",
            typeof(Thickness),
            typeof(DatePickerEntry),
            new Thickness(5),
            BindingMode.OneWay);
        /// <summary>
        /// TwoWay, so a picked date flows back to the bound source through the sync from Date to
        /// NullableDate.
        /// </summary>
        public static BindableProperty NullableDateProperty = BindableProperty.Create(
            "NullableDate",
            typeof(DateTime?),
            typeof(DatePickerEntry),
            null,
            BindingMode.TwoWay);
        public static BindableProperty PlaceholderProperty = BindableProperty.Create(
            "Placeholder",
            typeof(string),
            typeof(DatePickerEntry),
            string.Empty,
            BindingMode.OneWay);
        public static BindableProperty PlaceholderTextColorProperty = BindableProperty.Create(
            "PlaceholderTextColor",
            typeof(Color),
            typeof(DatePickerEntry),
            Color.Default,
            BindingMode.OneWay);
        public static BindableProperty TextAlignmentProperty = BindableProperty.Create(
            "TextAlignment",
            typeof(TextAlignment),
            typeof(DatePickerEntry),
            TextAlignment.Start,
            BindingMode.OneWay);
        public ICommand OpenCommand { get; private set; }
        public DatePickerEntry()
        {
            HeightRequest = 40;
            // The command can run only while the control is not focused, which matches the check
            // in Open.
            OpenCommand = new Command(() => Open(), () => !IsFocused);
        }

        public DateTime? NullableDate
        {
            get => (DateTime?)GetValue(NullableDateProperty);
            set 
            {
                // Skipping equal values ends the sync loop: setting NullableDate updates Date,
                // whose change sets NullableDate to the same value, and that call stops here.
                if(value != NullableDate)
                {
                    SetValue(NullableDateProperty, value);
                }
            }
        } 
        public int CornerRadius
        {
            get => (int) GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }
        public Color BorderColor
        {
            get => (Color) GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }
        public int BorderThickness
        {
            get => (int)GetValue(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }
        public Color InputColor
        {
            get => (Color)GetValue(InputColorProperty);
            set => SetValue(InputColorProperty, value);
        }
        public Thickness Padding
        {
            get => (Thickness)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }
        public TextAlignment TextAlignment {
            get => (TextAlignment)GetValue(TextAlignmentProperty);
            set => SetValue(TextAlignmentProperty, value);
        }
        public string Placeholder
        {
            get => (string) GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }
        public Color PlaceholderTextColor
        {
            get => (Color) GetValue(PlaceholderTextColorProperty);
            set => SetValue(PlaceholderTextColorProperty, value);
        }
        public void Open()
        {
            // A disabled or already focused control is left alone.
            if (IsEnabled && !IsFocused)
                Focus();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A new binding context may carry a null or different date, so Format and Date are
            // refreshed to match it.
            UpdateDate();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == DatePicker.DateProperty.PropertyName)
            {
                // Each picked date becomes the nullable value, which in turn restores the real
                // format and removes the placeholder.
                NullableDate = Date;
            }
            // Any NullableDate change, through the setter or a binding, updates Date and Format.
            else if (propertyName == NullableDateProperty.PropertyName)
            {
                UpdateDate();
            }
        }
        private void UpdateDate()
        {
            if (NullableDate != null)
            {
                // _format is null when the placeholder was never shown, so the current Format is
                // kept.
                if (_format != null)
                    Format = _format;
                // Worked case: NullableDate goes from null to a chosen day. The stored format
                // comes back first, then Date takes that day, and the change echoes back to
                // NullableDate with the same value.
                Date = NullableDate.Value;
            }
            else
            {
                // The placeholder is never kept as the format, so running this twice keeps the original.
                if (Format != "Selecionar...")
                    _format = Format;
                // The placeholder text replaces the format, so the picker shows it instead of the
                // base Date, which is still set.
                Format = "Selecionar...";
            }
        }
    }
}
