/*
 * Each call opens a new in-memory SQLite database and runs the schema script copied to the test
 * output's DB folder, so no two tests share data. Context wraps that database in a root context of
 * the given type, with an optional factory for the access manager.
 */
using System;
using System.IO;
using Microsoft.Data.Sqlite;
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;

namespace MELDADEX.APP.Tests
{
    /// <summary>
    /// Opens a root context on a new in-memory SQLite database with the library's schema.
    /// </summary>
    internal static class Db
    {
        public static SqlDatabase Open()
        {
            SqlDatabase db = new SqlDatabase(SqliteFactory.Instance, "Data Source=:memory:");
            string schema = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "DB", "Schema.sql"));

            // The script runs one statement at a time, split at each ';'; blank pieces, such as
            // the text after the last semicolon, are skipped.
            foreach (string sql in schema.Split(';'))
                if (sql.Trim().Length > 0)
                    db.DefaultScope.Execute(sql);

            return db;
        }

        public static RootContext Context(ContextTypeEnum type = ContextTypeEnum.context, Func<IBusinessContext, ContextAccessManager> access = null)
        {
            return new RootContext(Open(), new ContextDescriptor(type), access);
        }
    }
}
