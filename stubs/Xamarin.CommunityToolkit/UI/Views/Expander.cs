// Stand-in for Xamarin.CommunityToolkit's Expander: a header and, while expanded, a body made from
// ContentTemplate; tapping the header toggles IsExpanded.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    /// <summary>
    /// The header gets a TapGestureRecognizer that toggles IsExpanded. The body is created from
    /// ContentTemplate on first expanding and hidden again on collapsing.
    /// </summary>
    public class Expander : ContentView
    {
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(View), typeof(Expander),
            propertyChanged: (b, o, n) => ((Expander)b).OnHeaderChanged((View)n));

        public static readonly BindableProperty ContentTemplateProperty = BindableProperty.Create(nameof(ContentTemplate), typeof(DataTemplate), typeof(Expander),
            propertyChanged: (b, o, n) => ((Expander)b).UpdateBody());

        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((Expander)b).UpdateBody());

        private readonly StackLayout layout = new StackLayout { Spacing = 0 };
        private View body;

        public Expander()
        {
            Content = layout;
        }

        public View Header { get => (View)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }

        public DataTemplate ContentTemplate { get => (DataTemplate)GetValue(ContentTemplateProperty); set => SetValue(ContentTemplateProperty, value); }

        public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }

        private void OnHeaderChanged(View header)
        {
            header.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => IsExpanded = !IsExpanded) });
            layout.Children.Insert(0, header);
        }

        private void UpdateBody()
        {
            if (IsExpanded && body == null && ContentTemplate != null)
            {
                body = (View)ContentTemplate.CreateContent();
                layout.Children.Add(body);
            }
            if (body != null)
                body.IsVisible = IsExpanded;
        }
    }
}
