/*
 * Wraps a value with a bindable Selected flag so a list can track selection per item; only
 * Selected raises change notification, while Value is a plain property.
 */
using Prism.Mvvm;

namespace PrilaTec.Classes
{
    public class CollectionSelected<T> : BaseClass
    {
        public CollectionSelected(T value)
            : this(value, false)
        {
        }

        public CollectionSelected(T value, bool selected)
        {
            this.Value = value;
            this.Selected = selected;
        }

        public T Value { get; set; }

        private bool _Selected;
        public bool Selected
        {
            get { return _Selected; }
            set { SetProperty(ref _Selected, value); }
        }
    }
}
