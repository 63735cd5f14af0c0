using System;
using System.Data.Common;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// A connection of its own, outside the session's scopes; disposing it closes it.
    /// </summary>
    public class SqlDatabaseConnection : IDisposable
    {
        public SqlDatabaseConnection(DbConnection connection)
        {
            this.Connection = connection;
        }

        public DbConnection Connection { get; private set; }

        public void Dispose()
        {
            if (this.Connection != null)
                this.Connection.Dispose();

            this.Connection = null;
        }
    }
}
