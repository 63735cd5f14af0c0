using System;
using System.Data.Common;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Database helpers.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// True when a table of that name can be read. Only plain names (letters, digits, '_')
        /// are looked for.
        /// </summary>
        public static bool TableExists(SqlDatabaseScope scope, string tableName)
        {
            if (String.IsNullOrEmpty(tableName))
                return false;

            foreach (char c in tableName)
                if (!Char.IsLetterOrDigit(c) && c != '_')
                    return false;

            try
            {
                scope.Scalar("SELECT COUNT(*) FROM " + tableName + " WHERE 1 = 0");
                return true;
            }
            catch (DbException)
            {
                return false;
            }
        }
    }
}
