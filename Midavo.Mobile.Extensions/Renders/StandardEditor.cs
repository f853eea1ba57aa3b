/*
 * Gives the multi-line editor control the same bindable styling values that StandardEntry and
 * PickerEntry declare: input and border color, corner radius, border thickness and padding. This
 * class only stores them, and nothing in it reads them. Unlike those two classes, its constructor
 * sets no starting height, so the editor keeps its own sizing.
 */
namespace Midavo.Mobile.Extensions.Renders
{
    using Midavo.Extensions;
    using Xamarin.Forms;

    public class StandardEditor : Editor
    {
        /// <summary>
        /// OneWay binding: a bound source sets the value, and changes made on the control are not
        /// pushed back.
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
        /// The default padding is 5 on all four sides. The colors default to transparent, and the
        /// radius and thickness default to 0.
        /// </summary>
        public static BindableProperty PaddingProperty = BindableProperty.Create(
            nameof(Padding),
            typeof(Thickness),
            typeof(StandardEntry),
            defaultValue: new Thickness(5d),
            BindingMode.OneWay);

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

        /// <summary>
        /// The constructor is empty, so all styling comes from the property defaults above or from
        /// later assignments.
        /// </summary>
        public StandardEditor()
        {
           
        }
    }
}
