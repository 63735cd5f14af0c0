/*
 * Keeps objects under string keys in one dictionary; Get answers null for a missing key, and Flush
 * empties the store.
 */
using System.Collections.Generic;

namespace MELDADEX.APP.Common
{
    /// <summary>
    /// An unbounded store of objects by key; adding under a key replaces what was there.
    /// </summary>
    public class DataStore : IDataStore
    {
        #region Constructor and fields

        private readonly Dictionary<string, object> _items;

        public DataStore()
        {
            _items = new Dictionary<string, object>();
        }

        #endregion

        #region IDataStore Members

        public object Get(string key)
        {
            object value;

            // TryGetValue leaves value null on a miss, so a missing key and a stored null read
            // alike; a null key throws.
            _items.TryGetValue(key, out value);
            return value;
        }

        public void Add(string key, object value)
        {
            _items[key] = value;
        }

        public void Remove(string key)
        {
            // Removing a key that is absent does nothing.
            _items.Remove(key);
        }

        public void Flush()
        {
            _items.Clear();
        }

        #endregion
    }
}
