using System.Collections.Generic;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Keeps the cacheable data-access objects that closed sessions hand on.
    /// </summary>
    public class DataCommandManager
    {
        private readonly List<doBase> _items = new List<doBase>();

        public doBase[] List
        {
            get { return _items.ToArray(); }
        }

        public void Add(doBase[] items)
        {
            if (items != null)
                _items.AddRange(items);
        }
    }
}
