using System;
using System.Collections.Generic;
using System.Data.Common;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// The index rows of the tables.
    /// </summary>
    public class doSysTableSchema : doBase
    {
        #region Constants

        public const string TABLE = "MELDADEX_TableIndex";

        #endregion

        #region Public

        /// <summary>
        /// The indexes of the table, by ID; an empty array when it has none.
        /// </summary>
        public static recSysTableIndex[] GetTableIndexes(SqlDatabaseScope scope, string tableName)
        {
            List<recSysTableIndex> list = new List<recSysTableIndex>();

            using (DbDataReader reader = scope.Read("SELECT ID, Name, ColumnName FROM " + TABLE + " WHERE TableName = @p0 ORDER BY ID", tableName))
            {
                while (reader.Read())
                {
                    recSysTableIndex rec = new recSysTableIndex();
                    rec.ID = Convert.ToInt32(reader.GetValue(0));
                    rec.Name = reader.IsDBNull(1) ? null : reader.GetString(1);
                    rec.Column = reader.IsDBNull(2) ? null : reader.GetString(2);
                    list.Add(rec);
                }
            }

            return list.ToArray();
        }

        #endregion
    }
}
