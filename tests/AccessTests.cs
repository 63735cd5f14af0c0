/*
 * Checks how LoginAccess turns a login's role privileges into answers from Probe and
 * CheckHasViewOnlyAccess, using contexts built with a LoginAccess factory. Each test links a login
 * to a role, calls SignIn, then asserts which privilege codes pass. The cases cover prefixes, the
 * all-rights and view-only entries, administrators, anonymous logins and signing in again.
 */
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;
using Xunit;

namespace MELDADEX.APP.Tests
{
    public class AccessTests
    {
        /// <summary>
        /// Creates a role in application 7 with the given privilege text, links it to the login and
        /// signs that login in.
        /// </summary>
        private static LoginAccess SignIn(string privileges, int login = 9)
        {
            RootContext ctx = Db.Context(access: c => new LoginAccess(c));
            Roles.Login(ctx, login, Roles.Add(ctx, 7, "R", privileges).ID);
            LoginAccess access = (LoginAccess)ctx.Access;
            access.SignIn(login);
            return access;
        }

        /// <summary>
        /// Links login 9 straight to a role ID without creating a role, so the ID may match no role
        /// row.
        /// </summary>
        private static LoginAccess SignInAs(int role)
        {
            RootContext ctx = Db.Context(access: c => new LoginAccess(c));
            Roles.Login(ctx, 9, role);
            LoginAccess access = (LoginAccess)ctx.Access;
            access.SignIn(9);
            return access;
        }

        [Fact]
        public void TheUsersRoleDecidesEachProbe()
        {
            // The privilege text holds entries separated by '-', here 12 and 14.1.
            LoginAccess access = SignIn("12-14.1");

            Assert.Equal(new object[] { 9, "U9", false, false, false }, new object[] { access.UserID, access.UserCode, access.IsAdmin, access.IsSysAdmin, access.IsAnonymous });
            Assert.True(access.Probe("12"));
            // A granted code also covers the codes below it, but only at a dot boundary: 12.5.1
            // passes while 123 fails. Granting 14.1 does not grant its parent 14.
            Assert.True(access.Probe("12.5.1"));
            Assert.True(access.Probe(12));
            Assert.True(access.Probe(7, "14.1.2"));
            Assert.False(access.Probe("14"));
            Assert.False(access.Probe("13"));
            Assert.False(access.Probe("123"));
            Assert.False(access.Probe(7, "15"));
            Assert.False(access.Probe(""));
            Assert.False(access.CheckHasViewOnlyAccess("12"));
            // A parent entry covers any child, so 14 grants 14.3. A trailing '-' adds nothing, so
            // "12-" still refuses 10.
            Assert.True(SignIn("14-14.1").Probe("14.3"));
            Assert.False(SignIn("12-").Probe("10"));
        }

        [Fact]
        public void AdminsAnonymousAndUsersWithoutRole()
        {
            LoginAccess admin = SignInAs(0);
            // Signing in with the second argument true makes the login a system administrator, who
            // passes every probe. On its own, role 0 grants nothing, as a later assert shows.
            admin.SignIn(9, true);
            Assert.True(admin.IsSysAdmin);
            Assert.True(admin.Probe("99") && admin.Probe(99) && admin.Probe(1, "99"));

            LoginAccess anonymous = SignInAs(5);
            // Login 0 signs in as anonymous and is refused even though it is linked to role 5.
            anonymous.SignIn(0);
            Assert.True(anonymous.IsAnonymous);
            Assert.False(anonymous.Probe("12"));

            Assert.False(SignInAs(0).Probe("12"));
            // A role ID that matches no role row grants nothing, and so does a role with empty
            // privileges.
            Assert.False(SignInAs(555).Probe("12"));
            Assert.False(SignIn("").Probe("12"));

            rrAccessToken token = new rrAccessToken();
            admin.Deny(token);
            Assert.True(token.Denied);
        }

        [Fact]
        public void AllRightsAndViewOnlyEntries()
        {
            // The entry 00 passes any probe, with or without the :v suffix. When 00 carries :v,
            // the view-only check also answers true.
            Assert.True(SignIn("00").Probe("3.4"));
            Assert.True(SignIn("00:v").Probe("3.4"));
            Assert.True(SignIn("12-00:v").CheckHasViewOnlyAccess("3.4"));
            // The 12_1 entry does not stop the later 12:v entry from granting 12.
            Assert.True(SignIn("12_1-12:v").Probe("12"));

            LoginAccess view = SignIn("20.1:v-30");
            Assert.True(view.Probe("20.1.2"));
            Assert.True(view.CheckHasViewOnlyAccess("20.1.2"));
            // A :v entry marks its code and the codes below it as view-only, whether asked as
            // 20.1.2 or as 20.1:v. It does not mark its parent 20, nor 30, which is a full entry.
            // A blank code is not view-only.
            Assert.True(view.CheckHasViewOnlyAccess("20.1:v"));
            Assert.False(view.CheckHasViewOnlyAccess("20"));
            Assert.False(view.CheckHasViewOnlyAccess("30"));
            Assert.False(view.CheckHasViewOnlyAccess(" "));
        }

        [Fact]
        public void TheTwoSpecialRoles()
        {
            // These two negative role IDs work with no role row behind them. The first passes
            // probes with and without an application number but is not a system administrator. The
            // second is view-only and passes only the probe without an application number.
            LoginAccess all = SignInAs(-91933321);
            Assert.True(all.Probe("3.4"));
            Assert.True(all.Probe(1, "3.4"));
            Assert.False(all.IsSysAdmin);

            LoginAccess viewer = SignInAs(-19828853);
            Assert.True(viewer.HasViewOnlyAccess);
            Assert.True(viewer.Probe("3.4"));
            Assert.False(viewer.Probe(1, "3.4"));
        }

        [Fact]
        public void ItemPrivilegesNeedAnExactEntry()
        {
            string key = ManagerRights.ItemsPrivileges.KEY;
            string quantity = ManagerRights.ItemsPrivileges.ALLOW_TO_CHANGE_ITEM_ON_HAND_QUANTITY;
            Assert.StartsWith(key + ".", quantity);

            // Granting only the key's first segment covers other codes under it, such as key +
            // "9", but not the key itself or the quantity right, even with a suffix.
            LoginAccess prefix = SignIn(key.Split('.')[0]);
            Assert.True(prefix.Probe(key + "9"));
            Assert.False(prefix.Probe(key));
            Assert.False(prefix.Probe(quantity));
            Assert.False(prefix.Probe(quantity + ":0"));

            // Listing the key and the quantity right as their own entries grants each of them.
            LoginAccess exact = SignIn(key + "-" + quantity + ":1");
            Assert.True(exact.Probe(key));
            Assert.True(exact.Probe(quantity));
        }

        [Fact]
        public void GrantsAreForgottenAtTheNextLogon()
        {
            RootContext ctx = Db.Context(access: c => new LoginAccess(c));
            Roles.Login(ctx, 9, Roles.Add(ctx, 7, "A", "12").ID);
            // Writes a second link, from login 10 to role B, directly into the login-role table.
            ctx.Database.DefaultScope.Execute("INSERT INTO MELDADEX_LoginRole (ID, LoginID, ManagerRoleId) VALUES (@p0, @p1, @p2)", 20, 10, Roles.Add(ctx, 7, "B", "13").ID);
            LoginAccess access = (LoginAccess)ctx.Access;

            access.SignIn(9);
            Assert.True(access.Probe("12"));
            // Each SignIn replaces the previous grants, so login 10 loses 12 from login 9. Login
            // 11, which has no link, ends up with no grants.
            access.SignIn(10);
            Assert.False(access.Probe("12"));
            Assert.True(access.Probe("13"));
            access.SignIn(11);
            Assert.False(access.Probe("13"));
        }
    }
}
