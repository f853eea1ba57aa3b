/*
 * Extends CollectionView with a bindable ScrollToItem: assigning a non-null item scrolls the list
 * so that item sits in the centre.
 */
using Xamarin.Forms;

namespace Midavo.Mobile.Extensions.Renders
{
    public class CollectionView : Xamarin.Forms.CollectionView
    {
        public static BindableProperty ScrollToItemProperty = BindableProperty.Create(
            "ScrollToItem",
            typeof(object),
            typeof(CollectionView),
            default(object),
            BindingMode.Default,
            propertyChanged: OnScrollToItemPropertyChanged);
        
        public object ScrollToItem
        {
            get => GetValue(ScrollToItemProperty);
            set => SetValue(ScrollToItemProperty, value);
        }

        private static void OnScrollToItemPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Setting the property to null does nothing. Bindable properties only report real
            // changes, so setting the same item again does not scroll again.
            if (newValue == null) return;
            
            if (bindable is CollectionView list) 
                list.ScrollTo(newValue, null, ScrollToPosition.Center);
        }
    }
}
