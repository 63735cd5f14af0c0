using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Schema;

using sql = MELDADEX.APP.DB;
using MELDADEX.APP.Common;

namespace MELDADEX.APP.BO
{
    /// <summary>
    /// Session context that adds database, data command and user cache services to the business
    /// context.
    /// </summary>
    public class SessionContext : BusinessContext, ISessionContext
    {
        ISessionContext _context;
        /// <summary>
        /// This _table is separate from the base class's private Get cache.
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
        /// Sends the cacheable doBase entries of _table to DataCommand in one Add call. Nothing is
        /// sent when there is no DataCommand or no qualifying entry.
        /// </summary>
        internal void CommitCache()
        {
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
            if (list.Count > 0) {
                _context.DataCommand.Add(list.ToArray());
            }
        }
    }
}
