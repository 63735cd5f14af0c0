/*
 * Reads, replaces and removes per-login records in one table, where each row is addressed by the
 * pair (id1, id2) together with its Style. Insert calls Delete first, so posting a record through
 * it replaces any row with the same three keys. GetList returns the rows as unchanged records.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Per-login data: records stored under (id1, id2), one per Style.
    /// </summary>
    public class doSysLoginData : doBase
    {
        #region Constants

        public const string TABLE = "MELDADEX_LoginData";

        #endregion

        #region Public

        public recSysLoginData[] GetList(SqlDatabaseScope scope, int id1, int id2)
        {
            List<recSysLoginData> list = new List<recSysLoginData>();

            // id1 matches LoginID and id2 matches DataID. Ordering by Style keeps the result
            // stable: rows stored with Styles 3 and 1 come back as 1, 3.
            using (DbDataReader reader = scope.Read("SELECT Style, DataText, DataValue FROM " + TABLE + " WHERE LoginID = @p0 AND DataID = @p1 ORDER BY Style", id1, id2))
            {
                while (reader.Read())
                {
                    recSysLoginData rec = new recSysLoginData();
                    // The row's own key is not read back; ID takes id2, so every record in one
                    // list carries the same ID.
                    rec.ID = id2;
                    rec.Style = Convert.ToInt32(reader.GetValue(0));
                    rec.Text = reader.IsDBNull(1) ? null : reader.GetString(1);
                    rec.Data = reader.IsDBNull(2) ? null : reader.GetString(2);
                    // Fresh rows start Unchanged with no change bits, so HasChanges stays false
                    // until the caller edits them.
                    rec.ResetChanges(DataRecState.Unchanged);
                    list.Add(rec);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Stores the record under (id1, id2, Style), replacing the one there.
        /// </summary>
        public void Insert(SqlDatabaseScope scope, int id1, int id2, recSysLoginData rec)
        {
            // Only rec.Style is used for the delete. When no row exists the delete removes nothing
            // and the insert still runs.
            Delete(scope, id1, id2, rec);
            scope.Execute("INSERT INTO " + TABLE + " (LoginID, DataID, Style, DataText, DataValue) VALUES (@p0, @p1, @p2, @p3, @p4)", id1, id2, rec.Style, rec.Text, rec.Data);
        }

        public void Delete(SqlDatabaseScope scope, int id1, int id2, recSysLoginData rec)
        {
            scope.Execute("DELETE FROM " + TABLE + " WHERE LoginID = @p0 AND DataID = @p1 AND Style = @p2", id1, id2, rec.Style);
        }

        #endregion
    }
}
