/*
 * Extends the business context with session data access, keeping one instance per data-access type
 * in a table keyed by the Type. Instances are created with Activator.CreateInstance on first
 * request. Close hands every stored object whose Cacheable flag is set to the session's
 * DataCommand in a single array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Schema;

using sql = MELDADEX.APP.DB;
using MELDADEX.APP.Common;

namespace MELDADEX.APP.BO
{
    public class SessionContext : BusinessContext, ISessionContext
    {
        /// <summary>
        /// The same object passed to the base constructor, held here under its session interface
        /// for Database, DataCommand and UserCache.
        /// </summary>
        ISessionContext _context;
        /// <summary>
        /// Separate from the base class's store of business objects; it starts null and is created
        /// on the first DataAccess call.
        /// </summary>
        Hashtable _table;

        public SessionContext(ISessionContext ctx) 
            : base(ctx)
        {
            _context = ctx;
            _table = null;
        }

        public sql.SqlDatabase Database { get { return _context.Database; } }
		public sql.DataCommandManager DataCommand { get { return _context.DataCommand; } }
        public IMiniCache UserCache { get { return _context.UserCache; } }

        /// <summary>
        /// One data-access object of type T for this session, kept in _table.
        /// </summary>
        public T DataAccess<T>() where T : sql.doBase
        {
            if (_table == null) {
                _table = new Hashtable();
            }
            T item = _table[typeof(T)] as T;
            if (item == null) {
                // Needs T to have a public parameterless constructor.
                item = (T)Activator.CreateInstance(typeof(T));
                _table[typeof(T)] = item;
            }
            return item;
        }

        public void Close()
        {
            CommitCache();
        }

        internal void CommitCache()
        {
            // Nothing is handed over when there is no DataCommand, no table yet, or an empty
            // table.
            if (_context.DataCommand == null) {
                return;
            }
            if (_table == null) {
                return;
            }
            if (_table.Count <= 0) {
                return;
            }

            sql.doBase cache;
            List<sql.doBase> list = new List<sql.doBase>();
            foreach (DictionaryEntry item in _table) {
                cache = item.Value as sql.doBase;
                if (cache != null && cache.Cacheable) {
                    list.Add(cache);
                }
            }
            // Add is not called with an empty array.
            if (list.Count > 0) {
                _context.DataCommand.Add(list.ToArray());
            }
        }
    }
}
