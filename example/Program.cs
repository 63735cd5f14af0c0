/*
 * Runs a demo against a SQLite file, taken from the first argument or example.db. It creates the
 * schema when the application-data table is missing. It then stores and lists application data,
 * and adds, renames and deletes a role. Between the rename and the delete it signs a user in with
 * that role and probes two tokens. Last it prints the database date.
 */
using System;
using System.ComponentModel;
using System.IO;
using Microsoft.Data.Sqlite;
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;

namespace MELDADEX.APP.Example
{
    /// <summary>
    /// The caller's login code: it only opens the protected Logon.
    /// </summary>
    public class LoginAccess : ContextAccessManagerDesktop
    {
        public LoginAccess(IBusinessContext ctx) : base(ctx) { }

        public void SignIn(int id, string code, string name) { Logon(id, code, name, null, false); }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            string file = (args.Length > 0) ? args[0] : "example.db";
            SqlDatabase db = new SqlDatabase(SqliteFactory.Instance, "Data Source=" + file);

            // Apply the schema the library ships to a new database.
            if (!Helper.TableExists(db.DefaultScope, doSysAppData.TABLE))
                foreach (string sql in File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "DB", "Schema.sql")).Split(';'))
                    if (sql.Trim().Length > 0)
                        db.DefaultScope.Execute(sql);

            // The access factory builds a LoginAccess, and the later cast of ctx.Access to
            // LoginAccess depends on it.
            RootContext ctx = new RootContext(db, new ContextDescriptor(ContextTypeEnum.context), c => new LoginAccess(c));

            // Application data stored and read back.
            boSysAppData.Update(ctx, 500, new recSysAppData { Style = 1, Text = "greeting", Data = "hello" });
            // Prints each application-data record stored under key 500.
            foreach (recSysAppData rec in boSysAppData.List(ctx, 500))
                Console.WriteLine("app data {0}/{1}: {2} = {3}", rec.ID, rec.Style, rec.Text, rec.Data);

            // An application role added, updated and deleted.
            boSysAppRole roles = new boSysAppRole(ctx);
            roles.Init(new[] { new recSysAppRole(1, "Back office") });
            roles.Load(0);
            // IBindingList.AddNew returns object, hence the cast to the role row type.
            borSysAppRole role = (borSysAppRole)((IBindingList)roles[0].Roles).AddNew();
            role.Code = "CLERK";
            role.Name = "Clerk";
            // Privileges are dotted token strings, the form ManagerRights uses.
            role.Privileges = new[] { "12", "14.1" };
            role.Update();
            Console.WriteLine("role added: {0} {1} ({2})", role.ID, role.Code, role.Name);
            role.Name = "Senior clerk";
            role.Update();
            // The name is read back from the table rather than from the row, so the printed name
            // is what was stored.
            Console.WriteLine("role updated: {0} {1} ({2})", role.ID, role.Code, doSysAppRole.Select(db.DefaultScope, role.ID)[0].Name);

            // A user with that role logs on; two tokens are probed.
            db.DefaultScope.Execute("DELETE FROM " + doSysLoginRole.TABLE + " WHERE ID = @p0", 1);
            // The preceding delete clears row 1, so a rerun on the same file can insert it again;
            // login 9 is linked to the new role's ID.
            db.DefaultScope.Execute("INSERT INTO " + doSysLoginRole.TABLE + " (ID, LoginID, ManagerRoleId) VALUES (@p0, @p1, @p2)", 1, 9, role.ID);
            ((LoginAccess)ctx.Access).SignIn(9, "ANN", "Ann");
            Console.WriteLine("user {0}: token 12.5 {1}, token 13 {2}", ctx.Access.UserCode,
                ctx.Access.Probe("12.5") ? "granted" : "refused", ctx.Access.Probe("13") ? "granted" : "refused");

            // The ID is kept in a local before Delete, so the follow-up select does not depend on
            // the row's state afterwards.
            int id = role.ID;
            role.Delete();
            // A nonzero ID selects only that role, so the count is 0 once the row is gone; with ID
            // 0, Select would return every role instead.
            Console.WriteLine("role deleted: {0} left with ID {1}", doSysAppRole.Select(db.DefaultScope, id).Length, id);

            // The database's date.
            Console.WriteLine("database date: {0:yyyy-MM-dd HH:mm:ss}", SystemInfo.GetCurrentDateTime(ctx));
        }
    }
}
