/*
 * Tests nested database scopes and transactions, finding tables by name, and the login-role
 * action's read and post behaviour. A scope commits only at the outermost level, and one
 * uncommitted or released scope rolls back the whole transaction. Each test opens its own
 * in-memory database through Db.
 */
using System;
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using Xunit;

namespace MELDADEX.APP.Tests
{
    public class DatabaseTests
    {
        /// <summary>
        /// Inserts one application-data row under the given id within the given scope.
        /// </summary>
        private static void Write(SqlDatabaseScope scope, int id)
        {
            new doSysAppData().Insert(scope, id, new recSysAppData { Data = "x" });
        }

        private static int Count(SqlDatabase db)
        {
            // Counts rows through the default scope, which during a transaction is the innermost
            // open scope.
            return Convert.ToInt32(db.DefaultScope.Scalar("SELECT COUNT(*) FROM MELDADEX_ApplicationData"));
        }

        [Fact]
        public void NestedScopesCommitOnlyAtTheOutermostLevel()
        {
            SqlDatabase db = Db.Open();

            using (SqlDatabaseScope outer = db.CreateScope(false))
            {
                // The outermost scope starts transaction level 1 with type LoginTran; a nested
                // scope goes to level 2 and becomes the default scope.
                Assert.Equal(1, outer.TransactionLevel);
                Assert.Equal(SqlDatabaseScopeType.LoginTran, outer.Type);
                using (SqlDatabaseScope inner = db.CreateScope(true))
                {
                    Assert.Equal(2, inner.TransactionLevel);
                    Assert.Same(inner, db.DefaultScope);
                    Write(inner, 1);
                    inner.Commit();
                }
                // The inner commit makes the row visible inside the still-open outer transaction.
                Assert.Equal(1, Count(db));
                outer.Commit();
            }
            Assert.Equal(1, Count(db));
            // Once the outer scope is disposed, the default scope is back at level 0.
            Assert.Equal(0, db.DefaultScope.TransactionLevel);
        }

        [Fact]
        public void AnUncommittedScopeRollsBack()
        {
            SqlDatabase db = Db.Open();

            // Disposing a scope without Commit rolls its writes back.
            using (SqlDatabaseScope outer = db.CreateScope(false))
                Write(outer, 1);
            Assert.Equal(0, Count(db));

            using (SqlDatabaseScope outer = db.CreateScope(false))
            {
                using (SqlDatabaseScope inner = db.CreateScope(false))
                    Write(inner, 2);
                // An inner scope left uncommitted makes the outer Commit throw
                // InvalidOperationException, and nothing is saved.
                Assert.Throws<InvalidOperationException>(() => outer.Commit());
            }
            Assert.Equal(0, Count(db));

            SqlDatabaseScope open = db.CreateScope(false);
            Write(open, 3);
            // ReleaseScope rolls back the open scope; committing it later throws
            // ObjectDisposedException.
            db.ReleaseScope();
            Assert.Equal(0, Count(db));
            Assert.Throws<ObjectDisposedException>(() => open.Commit());
        }

        [Fact]
        public void TablesAreFoundByName()
        {
            SqlDatabase db = Db.Open();

            Assert.True(Helper.TableExists(db.DefaultScope, doSysLoginRole.TABLE));
            Assert.False(Helper.TableExists(db.DefaultScope, "NoSuchTable"));
            // A name containing SQL text is simply reported as not found.
            Assert.False(Helper.TableExists(db.DefaultScope, "x; DROP TABLE y"));
            // CreateConnection returns a separate connection that is already open.
            using (SqlDatabaseConnection own = db.CreateConnection())
                Assert.Equal(System.Data.ConnectionState.Open, own.Connection.State);
        }

        [Fact]
        public void LoginRolesAreReadOnlyWhenTheirTableExists()
        {
            RootContext ctx = Db.Context();
            Roles.Login(ctx, 9, 4);

            // Key "9" selects by login number and finds the one link to role 4; login 8 has none.
            dorSysLoginRole[] rows = (dorSysLoginRole[])ctx.Proxy.Select(ctx, typeof(aoSysLoginRole), null, null, "9", null);
            Assert.Equal(4, Assert.Single(rows).ManagerRoleId);
            Assert.Empty((dorSysLoginRole[])ctx.Proxy.Select(ctx, typeof(aoSysLoginRole), null, null, "8", null));
            // Posting returns a different object with the same values.
            dorSysLoginRole posted = (dorSysLoginRole)ctx.Proxy.Post(ctx, typeof(aoSysLoginRole), rows[0], null, null);
            Assert.NotSame(rows[0], posted);
            Assert.Equal(4, posted.ManagerRoleId);

            ctx.Database.DefaultScope.Execute("DROP TABLE MELDADEX_LoginRole");
            // After the table is dropped, Select returns null instead of throwing.
            Assert.Null(ctx.Proxy.Select(ctx, typeof(aoSysLoginRole), null, null, "9", null));
        }
    }
}
