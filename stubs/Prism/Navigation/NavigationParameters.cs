// Stand-in for Prism's navigation and dialog parameters: named values, read back converted to the
// type asked for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Prism.Navigation
{
    /// <summary>
    /// Named values; filled with Add or a collection initializer.
    /// </summary>
    public abstract class ParametersBase : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void Add(string key, object value)
        {
            _values.Add(key, value);
        }

        /// <summary>
        /// The value as T, or default(T) when the key is missing.
        /// </summary>
        public T GetValue<T>(string key)
        {
            TryGetValue(key, out T value);
            return value;
        }

        /// <summary>
        /// False when the key is missing. A stored value of another type is converted with
        /// Convert.ChangeType (a bool read as string gives "True"); null gives default(T).
        /// </summary>
        public bool TryGetValue<T>(string key, out T value)
        {
            value = default(T);
            if (!_values.TryGetValue(key, out object stored))
                return false;

            if (stored is T typed)
                value = typed;
            else if (stored != null)
                value = (T)Convert.ChangeType(stored, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), CultureInfo.InvariantCulture);
            return true;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return _values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class NavigationParameters : ParametersBase, INavigationParameters
    {
    }
}
