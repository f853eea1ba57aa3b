// Stand-in for AiForms SettingsView's SettingsView: a ScrollView holding its Sections one under the
// other; the Sections and cells are plain Forms views, so the page's bindings reach them.
using System.Collections.Generic;
using Xamarin.Forms;

namespace AiForms.Renderers
{
    /// <summary>
    /// XAML children (Sections) land in Sections.
    /// </summary>
    [ContentProperty(nameof(Sections))]
    public class SettingsView : ScrollView
    {
        public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.Create(nameof(HasUnevenRows), typeof(bool), typeof(SettingsView), false);

        public SettingsView()
        {
            Content = new StackLayout();
        }

        public IList<View> Sections => ((StackLayout)Content).Children;

        /// <summary>
        /// Kept only: every row here takes the height it needs.
        /// </summary>
        public bool HasUnevenRows { get => (bool)GetValue(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }
    }
}
