// Stand-in for AiForms SettingsView's Section: a bold title Label followed by the section's cells.
using Xamarin.Forms;

namespace AiForms.Renderers
{
    /// <summary>
    /// XAML children (the cells) are added to Children, after the title.
    /// </summary>
    [ContentProperty(nameof(Children))]
    public class Section : StackLayout
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Section));

        public Section()
        {
            var title = new Label { FontAttributes = FontAttributes.Bold };
            title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));
            Children.Add(title);
        }

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    }
}
