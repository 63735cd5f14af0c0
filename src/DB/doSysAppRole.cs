/*
 * Reads and writes application-role rows through a SqlDatabaseScope, so each command joins any
 * transaction the scope carries. Select maps every column onto a dorSysAppRole, and Get takes its
 * first match. Insert chooses the ID from the current maximum. Update and Delete find the row by
 * the record's ID.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Application roles.
    /// </summary>
    public class doSysAppRole : doBase
    {
        #region Constants

        public const string TABLE = "MELDADEX_ApplicationRole";

        private const string COLUMNS = "ID, AppID, Code, Name, Inactive, Privileges, Rules";

        #endregion

        #region Public

        /// <summary>
        /// The role with that ID, or null.
        /// </summary>
        public dorSysAppRole Get(SqlDatabaseScope scope, int id)
        {
            dorSysAppRole[] list = Select(scope, id);

            return (list.Length > 0) ? list[0] : null;
        }

        /// <summary>
        /// Every role for ID 0, else the role with that ID; ordered by ID.
        /// </summary>
        public static dorSysAppRole[] Select(SqlDatabaseScope scope, int id)
        {
            List<dorSysAppRole> list = new List<dorSysAppRole>();
            // For ID 0 no WHERE clause is added, but the ID is still passed as @p0 and stays
            // unused.
            string sql = "SELECT " + COLUMNS + " FROM " + TABLE + ((id == 0) ? "" : " WHERE ID = @p0") + " ORDER BY ID";

            using (DbDataReader reader = scope.Read(sql, id))
            {
                while (reader.Read())
                {
                    dorSysAppRole dor = new dorSysAppRole();
                    dor.ID = Convert.ToInt32(reader.GetValue(0));
                    dor.AppID = Convert.ToInt32(reader.GetValue(1));
                    dor.Code = reader.IsDBNull(2) ? null : reader.GetString(2);
                    dor.Name = reader.IsDBNull(3) ? null : reader.GetString(3);
                    // Any nonzero stored value reads as true; Insert and Update write 1 or 0.
                    dor.Inactive = Convert.ToInt32(reader.GetValue(4)) != 0;
                    dor.Privileges = reader.IsDBNull(5) ? null : reader.GetString(5);
                    dor.Rules = reader.IsDBNull(6) ? null : reader.GetString(6);
                    // Each record is reset to Unchanged only after all its fields are set.
                    dor.ResetChanges(DataRecState.Unchanged);
                    list.Add(dor);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Stores a new role under the next free ID, which the record then carries.
        /// </summary>
        public void Insert(SqlDatabaseScope scope, dorSysAppRole dor)
        {
            object max = scope.Scalar("SELECT MAX(ID) FROM " + TABLE);

            // On an empty table MAX is NULL, which Scalar turns into null, so the first ID is 1.
            // With IDs 1, 2 and 5 the next is 6; gaps are not reused.
            dor.ID = (max == null) ? 1 : Convert.ToInt32(max) + 1;
            scope.Execute("INSERT INTO " + TABLE + " (" + COLUMNS + ") VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                dor.ID, dor.AppID, dor.Code, dor.Name, dor.Inactive ? 1 : 0, dor.Privileges, dor.Rules);
        }

        public void Update(SqlDatabaseScope scope, dorSysAppRole dor)
        {
            // @p0 appears last in the text but is the first argument; the ID binds to it by name.
            scope.Execute("UPDATE " + TABLE + " SET AppID = @p1, Code = @p2, Name = @p3, Inactive = @p4, Privileges = @p5, Rules = @p6 WHERE ID = @p0",
                dor.ID, dor.AppID, dor.Code, dor.Name, dor.Inactive ? 1 : 0, dor.Privileges, dor.Rules);
        }

        public void Delete(SqlDatabaseScope scope, dorSysAppRole dor)
        {
            // Only the record's ID is read to pick the row.
            scope.Execute("DELETE FROM " + TABLE + " WHERE ID = @p0", dor.ID);
        }

        #endregion
    }
}
