/*
 * Shows the values of an enum type T as picker items and keeps a nullable T in sync with the
 * chosen index, in both directions. The constructor fills Items from the keys of
 * EnumExtensions.GetValues<T>(), so Items[i] and EnumData[i] line up by position. Choosing an
 * index writes the matching value into SelectedItem. Setting SelectedItem looks up its description
 * text in Items and selects that index.
 */
namespace Midavo.Mobile.Extensions.Renders
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using Midavo.Extensions;
    using Xamarin.Forms;

    public class EnumPicker<T> : PickerEntry
        where T : struct
    {
        /// <summary>
        /// Filled once at construction. Its order defines the index-to-value mapping that
        /// OnSelectedIndexChanged relies on.
        /// </summary>
        readonly ReadOnlyCollection<KeyValuePair<string, T>> EnumData;

        public static BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(T?), typeof(EnumPicker<T>), default(T), propertyChanged: OnSelectedItemChanged, defaultBindingMode: BindingMode.TwoWay);

        public T? SelectedItem
        {
            get { return (T?)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public EnumPicker()
        {
            BindingContextChanged += _BindingContextChanged;
            SelectedIndexChanged += OnSelectedIndexChanged;

            EnumData = EnumExtensions.GetValues<T>();
            EnumData.ForEach(e => Items.Add(e.Key));
        }

        void _BindingContextChanged(object sender, EventArgs e)
        {
            // Re-applies the current value to the index when the binding context changes, passing
            // the same value as both old and new.
            OnSelectedItemChanged(this, SelectedItem, SelectedItem);
        }

        void OnSelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            // An out-of-range index, such as -1 for nothing chosen, sets null.
            if (SelectedIndex < 0 || SelectedIndex > Items.Count - 1)
            {
                SelectedItem = null;
            }
            else
            {
                SelectedItem = EnumData[SelectedIndex].Value;
            }
        }

        static void OnSelectedItemChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (newvalue != null)
            {
                var picker = bindable as EnumPicker<T>;
                if (picker != null)
                {
                    var value = ((T)newvalue).As<Enum>().GetDescriptionValue();
                    // IndexOf returns -1 when no item text equals the description, so an unmatched
                    // value leaves nothing selected.
                    picker.SelectedIndex = picker.Items.IndexOf(value);
                }
            }
            else if (bindable is EnumPicker<T> picker)
            {
                // A null value clears the selection.
                picker.SelectedIndex = -1;
            }
        }
    }
}
