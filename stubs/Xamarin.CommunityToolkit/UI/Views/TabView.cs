// Stand-in for Xamarin.CommunityToolkit's TabView: a strip of Buttons, one per TabViewItem, above
// or below the selected item's content.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    /// <summary>
    /// Tapping a tab's button runs its TapCommand and, when the tab has Content, selects it; a tab
    /// without Content (an action tab) leaves the selection as it is.
    /// </summary>
    [ContentProperty(nameof(TabItems))]
    public class TabView : ContentView
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(TabView), 0, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((TabView)b).OnSelectedIndexChanged());

        public static readonly BindableProperty TabStripPlacementProperty = BindableProperty.Create(nameof(TabStripPlacement), typeof(TabStripPlacement), typeof(TabView), TabStripPlacement.Top,
            propertyChanged: (b, o, n) => ((TabView)b).UpdatePlacement());

        public static readonly BindableProperty TabStripHeightProperty = BindableProperty.Create(nameof(TabStripHeight), typeof(double), typeof(TabView), -1d,
            propertyChanged: (b, o, n) => ((TabView)b).strip.HeightRequest = (double)n);

        public static readonly BindableProperty TabContentBackgroundColorProperty = BindableProperty.Create(nameof(TabContentBackgroundColor), typeof(Color), typeof(TabView), Color.Default,
            propertyChanged: (b, o, n) => ((TabView)b).body.BackgroundColor = (Color)n);

        public static readonly BindableProperty IsTabTransitionEnabledProperty = BindableProperty.Create(nameof(IsTabTransitionEnabled), typeof(bool), typeof(TabView), true);

        private readonly StackLayout layout;
        private readonly StackLayout strip = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
        /// <summary>
        /// Xamarin.CommunityToolkit shows tab contents in a carousel that can be swiped; this stub
        /// only places the selected tab's content here, so swiping never changes tabs.
        /// </summary>
        private readonly ContentView body = new ContentView { VerticalOptions = LayoutOptions.FillAndExpand };

        public TabView()
        {
            layout = new StackLayout { Spacing = 0, Children = { strip, body } };
            Content = layout;
            TabItems.CollectionChanged += OnTabItemsChanged;
        }

        /// <summary>
        /// Raised after SelectedIndex changes.
        /// </summary>
        public event EventHandler SelectionChanged;

        public ObservableCollection<TabViewItem> TabItems { get; } = new ObservableCollection<TabViewItem>();

        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }

        public TabStripPlacement TabStripPlacement { get => (TabStripPlacement)GetValue(TabStripPlacementProperty); set => SetValue(TabStripPlacementProperty, value); }

        public double TabStripHeight { get => (double)GetValue(TabStripHeightProperty); set => SetValue(TabStripHeightProperty, value); }

        public Color TabContentBackgroundColor { get => (Color)GetValue(TabContentBackgroundColorProperty); set => SetValue(TabContentBackgroundColorProperty, value); }

        /// <summary>
        /// Kept only: switching tabs is not animated here.
        /// </summary>
        public bool IsTabTransitionEnabled { get => (bool)GetValue(IsTabTransitionEnabledProperty); set => SetValue(IsTabTransitionEnabledProperty, value); }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The items are not in the visual tree, so their bindings (TapCommand) get the
            // TabView's context from here.
            foreach (var item in TabItems)
                SetInheritedBindingContext(item, BindingContext);
        }

        private void OnTabItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (TabViewItem item in e.NewItems)
            {
                SetInheritedBindingContext(item, BindingContext);
                var button = new Button();
                button.SetBinding(Button.TextProperty, new Binding(nameof(TabViewItem.Text), source: item));
                button.SetBinding(Button.TextColorProperty, new Binding(nameof(TabViewItem.CurrentTextColor), source: item));
                button.Clicked += (s, a) => OnTabTapped(item);
                strip.Children.Add(button);
            }
            UpdateSelection();
        }

        private void OnTabTapped(TabViewItem item)
        {
            if (item.TapCommand?.CanExecute(null) == true)
                item.TapCommand.Execute(null);
            if (item.Content != null)
                SelectedIndex = TabItems.IndexOf(item);
        }

        private void OnSelectedIndexChanged()
        {
            UpdateSelection();
            // Xamarin.CommunityToolkit raises SelectionChanged with the old and new positions;
            // this stub passes EventArgs.Empty.
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Shows the selected item's content and updates every item's current colour and icon.
        /// </summary>
        private void UpdateSelection()
        {
            for (int i = 0; i < TabItems.Count; i++)
                TabItems[i].UpdateCurrent(i == SelectedIndex);
            if (SelectedIndex >= 0 && SelectedIndex < TabItems.Count)
                body.Content = TabItems[SelectedIndex].Content;
        }

        private void UpdatePlacement()
        {
            if (TabStripPlacement == TabStripPlacement.Bottom)
                layout.RaiseChild(strip);
            else
                layout.LowerChild(strip);
        }
    }
}
