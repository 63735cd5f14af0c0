/*
 * Wraps another business context, forwarding every context service to it, and adds a per-context
 * store of business objects keyed by MiniCacheManager.GetKey of their type. Get<T> hands out one
 * shared, loaded instance per type, and rebuilds it when refresh is true. Create<T> always builds
 * a fresh loaded object that is never stored. Reset<T> drops a type's entry so the next Get builds
 * it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Schema;

using sql = MELDADEX.APP.DB;
using MELDADEX.APP.Common;

namespace MELDADEX.APP.BO
{
    public class BusinessContext : IBusinessContext
    {
        IBusinessContext _context;
        /// <summary>
        /// Created on the first Get, so a Reset before any Get finds null and does nothing.
        /// </summary>
        Hashtable _table;

        public BusinessContext(IBusinessContext ctx)
        {
            if (ctx == null) {
                throw new ArgumentNullException("context");
            }
            _context = ctx;
            _table = null;
        }

        public bool StartAsStoreAdmin	{ get { return _context.StartAsStoreAdmin; } }
		public ContextDescriptor Descriptor	{ get { return _context.Descriptor; } }
        public IActionManager Proxy { get { return _context.Proxy; } }
        public ContextApplicationManager Application { get {return _context.Application; } }
        public ContextCacheManager Cache { get { return _context.Cache; } }
        public ContextDataManager Storage { get { return _context.Storage; } }
        public ContextAccessManager Access { get { return _context.Access; } }
        public DictionaryManager Dictionary { get { return _context.Dictionary; } }
        public TableSchemaManager TableSchema { get { return _context.TableSchema; } }

        /// <summary>
	    /// Get singleton business object hanged to the business context
	    /// </summary>
        public T Get<T>() where T : bdoBase
        {
            return Get<T>(false);
        }
        /// <summary>
        /// With refresh true the stored entry is ignored. A new object is built through
        /// ObjectFactory with the wrapped context, loaded, and written over the old entry.
        /// </summary>
        public T Get<T>(bool refresh) where T : bdoBase
        {
            if (_table == null) {
                _table = new Hashtable();
            }

            Type tob = typeof(T);
            string key = MiniCacheManager.GetKey(tob);
            T bo = null;

            if (!refresh) {
                bo = _table[key] as T;
            }
            if (bo == null) {
                bo = ObjectFactory.GetObject(tob, _context) as T;
                bo.Load();
            }

            // On a cache hit this writes back the same reference; after a refresh it replaces the
            // previous object.
            _table[key] = bo;

            return bo;
        }
        public T Create<T>() where T : bdoBase
        {
            T bo = ObjectFactory.GetObject(typeof(T), _context) as T;
            bo.Load();
            return bo;
        }
        public void Reset<T>() where T : bdoBase
        {
            if (_table == null) {
                return;
            }
            _table.Remove(MiniCacheManager.GetKey(typeof(T)));
        }
    }
}
