using System;
using System.Data;
using System.Data.Common;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// A database reached through an ADO.NET provider. One connection serves the session; a
    /// transaction scope opened while another is open joins it one level deeper.
    /// </summary>
    public class SqlDatabase : IDisposable
    {
        #region Constructor and fields

        private readonly DbProviderFactory _factory;
        private readonly string _connectionString;
        private DbConnection _connection;
        private SqlDatabaseScope _default;
        private SqlDatabaseScope _current;

        public SqlDatabase(DbProviderFactory factory, string connectionString)
        {
            if (factory == null)
                throw new ArgumentNullException("factory");

            _factory = factory;
            _connectionString = connectionString;
        }

        #endregion

        #region Public

        /// <summary>
        /// The scope reads run in: the open transaction, if any, else the plain connection.
        /// </summary>
        public SqlDatabaseScope DefaultScope
        {
            get
            {
                if (_current != null)
                    return _current;

                if (_default == null)
                    _default = new SqlDatabaseScope(this, null, 0, SqlDatabaseScopeType.Default, null);

                return _default;
            }
        }

        public SqlDatabaseScope CreateScope(bool shared)
        {
            SqlDatabaseScopeType type = shared ? SqlDatabaseScopeType.SharedTran : SqlDatabaseScopeType.LoginTran;

            if (_current == null)
                _current = new SqlDatabaseScope(this, this.Connection.BeginTransaction(), 1, type, null);
            else
                _current = new SqlDatabaseScope(this, _current.Transaction, _current.TransactionLevel + 1, type, _current);

            return _current;
        }

        /// <summary>
        /// Ends the open transaction, rolling back what was not committed.
        /// </summary>
        public void ReleaseScope()
        {
            while (_current != null)
                _current.Dispose();
        }

        public SqlDatabaseConnection CreateConnection()
        {
            return new SqlDatabaseConnection(this.OpenConnection());
        }

        public void Dispose()
        {
            ReleaseScope();

            if (_connection != null)
                _connection.Dispose();

            _connection = null;
        }

        #endregion

        #region Internal

        internal DbConnection Connection
        {
            get
            {
                if (_connection == null)
                    _connection = this.OpenConnection();

                return _connection;
            }
        }

        internal void EndScope(SqlDatabaseScope scope)
        {
            // The outermost level ends the transaction whatever was left open inside it.
            if (_current == scope || scope.TransactionLevel == 1)
                _current = scope.Outer;
        }

        private DbConnection OpenConnection()
        {
            DbConnection connection = _factory.CreateConnection();
            connection.ConnectionString = _connectionString;
            connection.Open();
            return connection;
        }

        #endregion
    }
}
