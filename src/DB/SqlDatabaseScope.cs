using System;
using System.Data;
using System.Data.Common;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Where commands run: the session's connection and, inside a transaction, its transaction.
    /// Only the outermost level commits; an uncommitted level that is disposed dooms the whole
    /// transaction, which the outermost Dispose then rolls back.
    /// </summary>
    public class SqlDatabaseScope : IDisposable
    {
        #region Constructor and fields

        private readonly SqlDatabase _database;
        private readonly SqlDatabaseScope _outer;
        private DbTransaction _transaction;
        private bool _committed;
        private bool _disposed;
        private bool _aborted;

        internal SqlDatabaseScope(SqlDatabase database, DbTransaction transaction, int level, SqlDatabaseScopeType type, SqlDatabaseScope outer)
        {
            _database = database;
            _transaction = transaction;
            _outer = outer;
            this.TransactionLevel = level;
            this.Type = type;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 1 for the outermost transaction, 0 outside any.
        /// </summary>
        public int TransactionLevel { get; private set; }

        public SqlDatabaseScopeType Type { get; private set; }

        internal DbTransaction Transaction
        {
            get { return _transaction; }
        }

        internal SqlDatabaseScope Outer
        {
            get { return _outer; }
        }

        #endregion

        #region Transaction

        public void Commit()
        {
            if (this.TransactionLevel == 0 || _committed)
                return;

            if (_disposed)
                throw new ObjectDisposedException("scope");

            if (this.TransactionLevel == 1)
            {
                if (_aborted)
                    throw new InvalidOperationException("An inner scope was not committed; the transaction is rolled back.");

                _transaction.Commit();
            }

            _committed = true;
        }

        public void Dispose()
        {
            if (this.TransactionLevel == 0 || _disposed)
                return;

            _disposed = true;
            _database.EndScope(this);

            if (this.TransactionLevel > 1)
            {
                if (!_committed || _aborted)
                    _outer._aborted = true;
                return;
            }

            if (!_committed)
                _transaction.Rollback();

            _transaction.Dispose();
            _transaction = null;
        }

        #endregion

        #region Commands

        /// <summary>
        /// A command in this scope; each argument becomes the parameter @p0, @p1, ... in turn.
        /// </summary>
        public DbCommand CreateCommand(string sql, params object[] args)
        {
            DbCommand cmd = _database.Connection.CreateCommand();
            cmd.CommandText = sql;
            cmd.Transaction = _transaction;

            for (int i = 0; args != null && i < args.Length; i++)
            {
                DbParameter p = cmd.CreateParameter();
                p.ParameterName = "@p" + i.ToString();
                p.Value = args[i] ?? DBNull.Value;
                cmd.Parameters.Add(p);
            }

            return cmd;
        }

        public int Execute(string sql, params object[] args)
        {
            using (DbCommand cmd = CreateCommand(sql, args))
                return cmd.ExecuteNonQuery();
        }

        public object Scalar(string sql, params object[] args)
        {
            using (DbCommand cmd = CreateCommand(sql, args))
            {
                object value = cmd.ExecuteScalar();
                return (value == DBNull.Value) ? null : value;
            }
        }

        /// <summary>
        /// The command stays open with the reader, which some providers close with it.
        /// </summary>
        public DbDataReader Read(string sql, params object[] args)
        {
            return CreateCommand(sql, args).ExecuteReader();
        }

        #endregion
    }
}
