/*
 * Test doubles that the other test files drive: a login helper, a role action, a role business
 * record and static helpers that write role rows directly to the database. The action's key and
 * param rules decide what the list, worksheet and report tests see, because those base classes
 * pass their keys and params on to it. Roles.Add commits each row in its own scope, so later reads
 * on the same database see it at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;

namespace MELDADEX.APP.Tests
{
    /// <summary>
    /// What a caller writes: its login code, its records, lists and actions over the roles table.
    /// </summary>
    public class LoginAccess : ContextAccessManagerDesktop
    {
        public LoginAccess(IBusinessContext ctx) : base(ctx) { }

        /// <summary>
        /// Builds the code and name from the id, so SignIn(3) logs on with code "U3" and name "User
        /// 3"; the null argument and the admin flag pass through unchanged.
        /// </summary>
        public void SignIn(int id, bool admin = false) { Logon(id, "U" + id, "User " + id, null, admin); }
    }

    /// <summary>
    /// Roles as a caller's action serves them: key 0 all, a positive key one role, a negative
    /// key a page of two; a param selects by code. Posts save, or delete with key "D".
    /// </summary>
    public class aoRoleList : aoBase, IActionSelect, IActionGet, IActionPost
    {
        public aoRoleList(ISessionContext ctx) : base(ctx) { }

        public object Select(object query, object rec, string key, string param)
        {
            // The decoded key picks the mode; Math.Max turns a negative page key into 0, so a page
            // request reads every row and slices it in memory below.
            int id = ParamEncoder.DecodeKey(key);
            dorSysAppRole[] all = doSysAppRole.Select(DefaultScope, Math.Max(id, 0));

            // A non-empty param wins over the key and keeps only rows whose Code matches exactly.
            if (!String.IsNullOrEmpty(param))
                return new dolRecord<dorSysAppRole>(all.Where(r => r.Code == param).ToArray());
            if (id >= 0)
                return new dolRecord<dorSysAppRole>(all);
            // Key -n takes two rows starting at (n-1)*2, and the page count rounds up: with 3
            // rows, (3+1)/2 = 2 pages, and key -2 yields only the third row.
            return new dolRecord<dorSysAppRole>(all.Skip((-id - 1) * 2).Take(2).ToArray(), (all.Length + 1) / 2, -id);
        }

        public object Get(string key, string param)
        {
            return DataAccess<doSysAppRole>().Get(DefaultScope, ParamEncoder.DecodeKey(key));
        }

        public object Post(object rec, string key, string param)
        {
            dorSysAppRole dor = (dorSysAppRole)rec;

            using (SqlDatabaseScope scope = BeginTran())
            {
                // Key "D" deletes whatever the ID is; otherwise an ID of zero or less inserts and
                // a positive ID updates.
                if (key == "D")
                    DataAccess<doSysAppRole>().Delete(scope, dor);
                else if (dor.ID <= 0)
                    DataAccess<doSysAppRole>().Insert(scope, dor);
                else
                    DataAccess<doSysAppRole>().Update(scope, dor);
                scope.Commit();
            }
            // Runs only after Commit returns, so if a write throws, the record keeps its pending
            // state.
            dor.AcceptChanges();
            return dor;
        }
    }

    /// <summary>
    /// Role business record used by every collection and record test; REC is the wrapped data row.
    /// </summary>
    public class borRole : borBase<dorSysAppRole>, IRecordCopy<borRole>
    {
        /// <summary>
        /// A null row becomes a new detached role, so REC is never null.
        /// </summary>
        public borRole(dorSysAppRole rec) { RecordInit(rec ?? new dorSysAppRole { RecState = DataRecState.Detached }); }

        public override int ID { get { return REC.ID; } }
        /// <summary>
        /// The setter flags change bit 1 under the field name "Code".
        /// </summary>
        public string Code { get { return REC.Code; } set { REC.Code = value; RegisterChange(1, "Code"); } }
        public bool FieldEvents { get; set; }
        /// <summary>
        /// Field-change events fire only while FieldEvents is true; RecordTests switches it on to
        /// see them.
        /// </summary>
        protected override bool EnableFieldChange { get { return FieldEvents; } }

        public void MarkUpdated() { REC.RecState = DataRecState.Updated; }

        /// <summary>
        /// The clone flag is not used: the copy wraps a new empty role, and RecordCopy fills it
        /// from this record.
        /// </summary>
        public borRole Copy(bool clone)
        {
            borRole copy = new borRole(new dorSysAppRole());
            copy.RecordCopy(this);
            return copy;
        }

        public void Copy(borRole copy, bool clone) { RecordCopy(copy); }
    }

    public static class Roles
    {
        /// <summary>
        /// Name is derived from the code, so code "A" gets the name "A name".
        /// </summary>
        public static dorSysAppRole Add(RootContext ctx, int app, string code, string privileges = null, bool inactive = false)
        {
            dorSysAppRole dor = new dorSysAppRole { AppID = app, Code = code, Name = code + " name", Privileges = privileges, Inactive = inactive };

            using (SqlDatabaseScope scope = ctx.Database.CreateScope(false))
            {
                new doSysAppRole().Insert(scope, dor);
                scope.Commit();
            }
            return dor;
        }

        public static void Login(RootContext ctx, int login, int role)
        {
            // The login number fills both the row ID and LoginID, so each login can be linked to
            // only one role.
            ctx.Database.DefaultScope.Execute("INSERT INTO MELDADEX_LoginRole (ID, LoginID, ManagerRoleId) VALUES (@p0, @p1, @p2)", login, login, role);
        }
    }
}
