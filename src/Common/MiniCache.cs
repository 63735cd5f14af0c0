/*
 * Keeps values under string keys, each with the time it was added. A dictionary holds the values
 * and a linked list holds the keys from oldest to newest. Add, Remove and Flush change both
 * together, so the list always holds exactly the dictionary's keys.
 */
using System;
using System.Collections.Generic;

namespace MELDADEX.APP.Common
{
    /// <summary>
    /// A bounded cache: at most Size entries, each kept for Minutes after it was added. When full,
    /// the entry added first makes room for the new one.
    /// </summary>
    public class MiniCache : IMiniCache
    {
        #region Constructor and fields

        /// <summary>
        /// Maps each key to its time of adding and its value; re-adding a key stamps a new time.
        /// </summary>
        private readonly Dictionary<string, KeyValuePair<DateTime, object>> _items;
        /// <summary>
        /// Keys from oldest to newest; its first node is the next one evicted.
        /// </summary>
        private readonly LinkedList<string> _order;

        public MiniCache(string name, int size, int minutes)
        {
            this.Name = name;
            this.Size = size;
            this.Minutes = minutes;
            _items = new Dictionary<string, KeyValuePair<DateTime, object>>();
            _order = new LinkedList<string>();
        }

        #endregion

        #region Properties

        public string Name { get; private set; }

        public int Size { get; private set; }

        public int Minutes { get; private set; }

        #endregion

        #region IMiniCache Members

        public object Get(string key)
        {
            KeyValuePair<DateTime, object> item;

            if (key == null || !_items.TryGetValue(key, out item))
                return null;

            // Expiry is checked only here. With Minutes 5, an entry added at 10:00 and read at
            // 10:06 is removed and null is returned.
            if (DateTime.Now - item.Key > TimeSpan.FromMinutes(this.Minutes))
            {
                Remove(key);
                return null;
            }

            return item.Value;
        }

        public void Add(string key, object value)
        {
            if (key == null)
                throw new ArgumentNullException("key");

            // Removing first moves a re-added key to the end of the order and keeps it from being
            // listed twice.
            Remove(key);

            // With Size 2 holding a and b, adding c evicts a. With Size 0 or less, the loop
            // empties the cache and one entry remains after the add.
            while (_order.Count > 0 && _order.Count >= this.Size)
            {
                _items.Remove(_order.First.Value);
                _order.RemoveFirst();
            }

            _items[key] = new KeyValuePair<DateTime, object>(DateTime.Now, value);
            _order.AddLast(key);
        }

        public void Remove(string key)
        {
            // The list entry is removed only when the dictionary held the key.
            if (key != null && _items.Remove(key))
                _order.Remove(key);
        }

        public void Flush()
        {
            _items.Clear();
            _order.Clear();
        }

        #endregion
    }
}
