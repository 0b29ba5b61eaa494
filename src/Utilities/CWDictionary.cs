using System.Collections;
using System.Collections.Generic;

namespace Assets.Script.Utilities
{
    /// <summary>
    /// A dictionary that forgives: reading a missing key gives default(TValue) (null, 0) instead
    /// of throwing, Add on a present key replaces its value, and Remove of an absent key does
    /// nothing. Saved data is read back through it.
    /// </summary>
    public class CWDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        private readonly Dictionary<TKey, TValue> _data;

        public CWDictionary()
        {
            _data = new Dictionary<TKey, TValue>();
        }

        /// <summary>
        /// Copies the source; a null source gives an empty dictionary.
        /// </summary>
        public CWDictionary(IDictionary<TKey, TValue> source)
        {
            _data = source == null ? new Dictionary<TKey, TValue>() : new Dictionary<TKey, TValue>(source);
        }

        public TValue this[TKey key]
        {
            get
            {
                TValue value;
                _data.TryGetValue(key, out value);
                return value;
            }
            set { _data[key] = value; }
        }

        public void Add(TKey key, TValue value)
        {
            _data[key] = value;
        }

        public bool Remove(TKey key)
        {
            return _data.Remove(key);
        }

        public bool ContainsKey(TKey key)
        {
            return _data.ContainsKey(key);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return _data.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
