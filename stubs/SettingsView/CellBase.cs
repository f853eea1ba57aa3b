// Stand-in for AiForms SettingsView's cell base: a Grid with the title and the value control in the
// first row and the description under them.
using Xamarin.Forms;

namespace AiForms.Renderers
{
    /// <summary>
    /// Title, Description and Height shared by the cells. The value control (and the title, when it
    /// is a control) follows the cell's IsEnabled.
    /// </summary>
    public abstract class CellBase : Grid
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(CellBase));

        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(CellBase));

        /// <summary>
        /// The row height; sets HeightRequest.
        /// </summary>
        public static new readonly BindableProperty HeightProperty = BindableProperty.Create(nameof(Height), typeof(double), typeof(CellBase), -1d,
            propertyChanged: (b, o, n) => ((CellBase)b).HeightRequest = (double)n);

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        public string Description { get => (string)GetValue(DescriptionProperty); set => SetValue(DescriptionProperty, value); }

        public new double Height { get => (double)GetValue(HeightProperty); set => SetValue(HeightProperty, value); }

        /// <summary>
        /// Lays out the cell: title and value side by side, the description below.
        /// </summary>
        protected void Build(View title, View value)
        {
            var description = new Label();
            description.SetBinding(Label.TextProperty, new Binding(nameof(Description), source: this));
            title.SetBinding(IsEnabledProperty, new Binding(nameof(IsEnabled), source: this));
            value.SetBinding(IsEnabledProperty, new Binding(nameof(IsEnabled), source: this));
            Children.Add(title, 0, 0);
            Children.Add(value, 1, 0);
            Children.Add(description, 0, 2, 1, 2);
        }

        /// <summary>
        /// A Label showing the cell's Title.
        /// </summary>
        protected Label TitleLabel()
        {
            var label = new Label { VerticalTextAlignment = TextAlignment.Center };
            label.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));
            return label;
        }
    }
}
