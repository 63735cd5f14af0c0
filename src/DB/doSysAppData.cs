using System;
using System.Collections.Generic;
using System.Data.Common;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Application data: records stored under a key, one per Style.
    /// </summary>
    public class doSysAppData : doBase
    {
        #region Constants

        public const string TABLE = "MELDADEX_ApplicationData";

        #endregion

        #region Public

        /// <summary>
        /// Every record of the key, by Style; an empty array when there is none.
        /// </summary>
        public recSysAppData[] GetList(SqlDatabaseScope scope, int id)
        {
            List<recSysAppData> list = new List<recSysAppData>();

            using (DbDataReader reader = scope.Read("SELECT Style, DataText, DataValue FROM " + TABLE + " WHERE ID = @p0 ORDER BY Style", id))
            {
                while (reader.Read())
                {
                    recSysAppData rec = new recSysAppData();
                    rec.ID = id;
                    rec.Style = Convert.ToInt32(reader.GetValue(0));
                    rec.Text = reader.IsDBNull(1) ? null : reader.GetString(1);
                    rec.Data = reader.IsDBNull(2) ? null : reader.GetString(2);
                    rec.ResetChanges(DataRecState.Unchanged);
                    list.Add(rec);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// The first record of the key, or null.
        /// </summary>
        public recSysAppData Get(SqlDatabaseScope scope, int id)
        {
            recSysAppData[] list = GetList(scope, id);

            return (list.Length > 0) ? list[0] : null;
        }

        /// <summary>
        /// Stores the record under (id, Style), replacing the one there.
        /// </summary>
        public void Insert(SqlDatabaseScope scope, int id, recSysAppData rec)
        {
            Delete(scope, id, rec);
            scope.Execute("INSERT INTO " + TABLE + " (ID, Style, DataText, DataValue) VALUES (@p0, @p1, @p2, @p3)", id, rec.Style, rec.Text, rec.Data);
        }

        public void Delete(SqlDatabaseScope scope, int id, recSysAppData rec)
        {
            scope.Execute("DELETE FROM " + TABLE + " WHERE ID = @p0 AND Style = @p1", id, rec.Style);
        }

        #endregion
    }
}
