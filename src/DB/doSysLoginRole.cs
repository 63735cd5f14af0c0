/*
 * Lists the links between logins and manager roles, read straight from one table, either for one
 * login or for every login.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// The manager roles given to logins.
    /// </summary>
    public class doSysLoginRole : doBase
    {
        #region Constants

        public const string TABLE = "MELDADEX_LoginRole";

        #endregion

        #region Public

        /// <summary>
        /// Takes the scope but returns the fixed table name whatever scope is passed.
        /// </summary>
        public static string GetTableName(SqlDatabaseScope scope)
        {
            return TABLE;
        }

        /// <summary>
        /// Every row for login 0, else that login's rows; ordered by ID.
        /// </summary>
        public static dorSysLoginRole[] Select(SqlDatabaseScope scope, int loginId)
        {
            List<dorSysLoginRole> list = new List<dorSysLoginRole>();
            // For loginId 0 the WHERE clause is left out, so Select(scope, 0) returns every link.
            // The argument is still passed to Read, but the SQL then has no @p0 to use it.
            string sql = "SELECT ID, LoginID, ManagerRoleId FROM " + TABLE + ((loginId == 0) ? "" : " WHERE LoginID = @p0") + " ORDER BY ID";

            using (DbDataReader reader = scope.Read(sql, loginId))
            {
                while (reader.Read())
                {
                    dorSysLoginRole dor = new dorSysLoginRole();
                    dor.ID = Convert.ToInt32(reader.GetValue(0));
                    dor.LoginID = Convert.ToInt32(reader.GetValue(1));
                    dor.ManagerRoleId = Convert.ToInt32(reader.GetValue(2));
                    // Marked Unchanged so the caller sees no pending changes on freshly read rows.
                    dor.ResetChanges(DataRecState.Unchanged);
                    list.Add(dor);
                }
            }

            return list.ToArray();
        }

        #endregion
    }
}
