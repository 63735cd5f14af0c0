/*
 * Builds one session context that owns the database and the descriptor and creates its managers
 * once, at construction. The managers whose constructors take a context receive this one. Every
 * member only returns a field, so the managers stay fixed for the context's lifetime.
 */
#region Using

using System;

using MELDADEX.APP.Common;
using MELDADEX.APP.DB;

#endregion Using

namespace MELDADEX.APP.BO
{
    /// <summary>
    /// The root session context: it holds the database and the descriptor it is given, creates the
    /// context managers and a DatabaseProxy over itself. The caller's login code supplies the
    /// access manager; without one the desktop access manager is used.
    /// </summary>
    public class RootContext : ISessionContext
    {
        #region Constructor and fields

        private readonly SqlDatabase _database;
        private readonly ContextDescriptor _descriptor;
        private readonly ContextApplicationManager _application;
        private readonly ContextCacheManager _cache;
        private readonly ContextDataManager _storage;
        private readonly DictionaryManager _dictionary;
        private readonly TableSchemaManager _tableSchema;
        private readonly ContextAccessManager _access;
        private readonly IMiniCache _userCache;
        private readonly DataCommandManager _dataCommand;
        private readonly IActionManager _proxy;

        public RootContext(SqlDatabase database, ContextDescriptor descriptor)
            : this(database, descriptor, null)
        {
        }

        /// <summary>
        /// access builds the access manager from this context; passing null selects the desktop
        /// access manager.
        /// </summary>
        public RootContext(SqlDatabase database, ContextDescriptor descriptor, Func<IBusinessContext, ContextAccessManager> access)
        {
            // Both checks run before any manager is created, so no manager is built for a context
            // that lacks its database or descriptor.
            if (database == null)
                throw new ArgumentNullException("database");
            if (descriptor == null)
                throw new ArgumentNullException("descriptor");

            _database = database;
            _descriptor = descriptor;
            _application = new ContextApplicationManager();
            // These managers receive the context while it is still being built, so fields assigned
            // after them are still unset while their constructors run.
            _cache = new ContextCacheManager(this);
            _storage = new ContextDataManager(this);
            _dictionary = new DictionaryManager(this);
            _tableSchema = new TableSchemaManager(this);
            _userCache = MiniCacheManager.Create("USER", 50, 10);
            _dataCommand = new DataCommandManager();
            _proxy = new DatabaseProxy(this);
            // Assigned last, so the factory receives a context whose other managers are already
            // set.
            _access = (access == null) ? new ContextAccessManagerDesktop(this) : access(this);
        }

        #endregion

        #region ISessionContext Members

        public SqlDatabase Database { get { return _database; } }
        public ContextDescriptor Descriptor { get { return _descriptor; } }
        public IActionManager Proxy { get { return _proxy; } }
        public ContextApplicationManager Application { get { return _application; } }
        public ContextCacheManager Cache { get { return _cache; } }
        public ContextDataManager Storage { get { return _storage; } }
        public DictionaryManager Dictionary { get { return _dictionary; } }
        public TableSchemaManager TableSchema { get { return _tableSchema; } }
        public ContextAccessManager Access { get { return _access; } }
        /// <summary>
        /// Always false for this context.
        /// </summary>
        public bool StartAsStoreAdmin { get { return false; } }
        public IMiniCache UserCache { get { return _userCache; } }
        public DataCommandManager DataCommand { get { return _dataCommand; } }

        #endregion
    }
}
