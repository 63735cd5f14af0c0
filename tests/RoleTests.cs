/*
 * Exercises the role business objects against a database context: saving, editing, resyncing and
 * deleting application roles, the cached role dictionary, code and name lookups, and the login
 * grid that pairs each login with every application. Open seeds two applications and loads them.
 * AddRole builds on Open's result to create a stored role. Each test takes its own context from
 * Db.Context() and reads rows back through doSysAppRole.Select to check what was written.
 */
using System;
using System.ComponentModel;
using System.Linq;
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;
using Xunit;

namespace MELDADEX.APP.Tests
{
    public class RoleTests
    {
        /// <summary>
        /// Seeds applications 7 "Sales" and 8 "Stock" before Load; callers take index 0, which the
        /// first test shows is application 7.
        /// </summary>
        private static boSysAppRole Open(RootContext ctx)
        {
            boSysAppRole roles = new boSysAppRole(ctx);
            roles.Init(new[] { new recSysAppRole(7, "Sales"), new recSysAppRole(8, "Stock") });
            roles.Load(0);
            return roles;
        }

        private static borSysAppRole AddRole(boaSysAppRole app, string code)
        {
            // The role is created through the binding list's AddNew, so it is attached to this
            // application, as the Assert.Same on Application later checks.
            borSysAppRole role = (borSysAppRole)((IBindingList)app.Roles).AddNew();
            role.Code = code;
            role.Name = "Manager";
            // The array is stored joined with "-", so "12" and "14.1" are saved as "12-14.1".
            role.Privileges = new[] { "12", "14.1" };
            role.Update();
            return role;
        }

        [Fact]
        public void SavesANewRoleUnderANewID()
        {
            RootContext ctx = Db.Context();
            boaSysAppRole app = Open(ctx)[0];

            borSysAppRole role = AddRole(app, "MGR");

            // ID 0 is passed to read stored roles without naming one; exactly one row is expected
            // after a single add.
            dorSysAppRole[] stored = doSysAppRole.Select(ctx.Database.DefaultScope, 0);
            Assert.Single(stored);
            Assert.Equal(role.ID, stored[0].ID);
            Assert.True(role.ID > 0);
            Assert.Equal(7, stored[0].AppID);
            Assert.Equal("MGR", stored[0].Code);
            Assert.Equal("12-14.1", stored[0].Privileges);
            Assert.True(role.RecordExists);
            Assert.Same(app, role.Application);
        }

        [Fact]
        public void ARoleIsListedUpdatedResyncedAndDeleted()
        {
            RootContext ctx = Db.Context();
            // Seeds one role for application 8 and one for application 99, which neither loaded
            // application has; the counts {1, 1} below show the orphan is not listed under either.
            Roles.Add(ctx, 8, "OLD");
            Roles.Add(ctx, 99, "ORPHAN");
            borSysAppRole role = AddRole(Open(ctx)[0], "MGR");

            // A second, separate load, so the listed role is a different instance from role and
            // Resync must fetch the edit from the table.
            boSysAppRole roles = Open(ctx);
            Assert.Equal(new[] { 1, 1 }, roles.Select(a => a.Roles.Count));
            borSysAppRole listed = roles[0].Roles[0];
            listed.Name = "Boss";
            listed.Inactive = true;
            // A null privilege array is stored as null, not as an empty string.
            listed.Privileges = null;
            listed.Update();
            dorSysAppRole stored = doSysAppRole.Select(ctx.Database.DefaultScope, role.ID)[0];
            Assert.Equal(new object[] { "Boss", true, null }, new object[] { stored.Name, stored.Inactive, stored.Privileges });

            // Resync reports true while the row exists and copies the stored values over the
            // instance; after Delete it reports false.
            Assert.True(role.Resync());
            Assert.Equal("Boss", role.Name);
            Assert.Null(role.Privileges);

            listed.Delete();
            Assert.Empty(roles[0].Roles);
            Assert.Empty(doSysAppRole.Select(ctx.Database.DefaultScope, role.ID));
            Assert.False(role.Resync());
        }

        [Fact]
        public void ABlankCodeIsRefused()
        {
            RootContext ctx = Db.Context();
            boaSysAppRole app = Open(ctx)[0];

            borSysAppRole role = (borSysAppRole)((IBindingList)app.Roles).AddNew();
            role.Name = "No code";

            // Update without a Code throws with the ValueNotBlank message, and nothing reaches the
            // table.
            ValidationException e = Assert.Throws<ValidationException>(() => role.Update());
            Assert.Equal(ResAppText.ValueNotBlank("Code"), e.Message);
            Assert.Empty(doSysAppRole.Select(ctx.Database.DefaultScope, 0));
        }

        [Fact]
        public void TheRoleDictionaryListsFindsAndReadsRoles()
        {
            RootContext ctx = Db.Context();
            dorSysAppRole mgr = Roles.Add(ctx, 7, "MGR");
            Roles.Add(ctx, 7, "OLD", inactive: true);
            Roles.Add(ctx, 8, "CLERK");

            // The dictionary is cached per context: repeated Get, and a new DictionaryBase over
            // the same context, give the same instance, while Get(true) gives a fresh one.
            loSysAppRole dict = ctx.Dictionary.Get<loSysAppRole>();
            Assert.Same(dict, ctx.Dictionary.Get<loSysAppRole>());
            Assert.Same(dict, new DictionaryBase(ctx).Get<loSysAppRole>());
            // Select(7, null) keeps only active roles of application 7, so inactive OLD is
            // dropped; passing true prepends a zero entry, and Select(false) spans all
            // applications after a blank entry.
            Assert.Equal(new[] { "MGR" }, dict.Select(7, null).Select(r => r.Code));
            Assert.Equal(new[] { ResAppText.Text("TXT_LIST_ZERO"), "MGR" }, dict.Select(7, true).Select(r => r.Code));
            Assert.Equal(new[] { "", "MGR", "CLERK" }, dict.Select(false).Select(r => r.Code));
            Assert.Equal(3, dict.GetLookups(0).Length);
            // Find is per application and ignores case, so "mgr" matches MGR under 7 but nothing
            // under 8; the string indexer also ignores case.
            Assert.Same(dict[mgr.ID], dict.Find(7, "mgr"));
            Assert.Null(dict.Find(8, "MGR"));
            Assert.Same(dict[mgr.ID], dict["mgr"]);
            Assert.Equal("MGR name", dict.GetText(mgr.ID, 1));
            Assert.Equal("", dict.GetText(mgr.ID, 2));
            // An unknown ID 57 still yields an entry whose code is "57", but IsValid rejects it;
            // ID 0 maps to the Blank entry.
            Assert.Equal("57", dict[57].Code);
            Assert.False(dict.IsValid(57));
            Assert.Same(dict.Blank, dict[0]);
            Assert.NotSame(dict, ctx.Dictionary.Get<loSysAppRole>(true));

            ctx.Dictionary.Register("ROLES", typeof(loSysAppRole));
            ctx.Dictionary.Register("TEXT", typeof(string));
            // Titles read "name (code)" and come back in the order CLERK, MGR, OLD, so the
            // inactive role is included; a name registered to a non-dictionary type, or an empty
            // name, yields null.
            Assert.Equal(new[] { "CLERK name (CLERK)", "MGR name (MGR)", "OLD name (OLD)" },
                ctx.Dictionary.GetTitles("ROLES:1").Cast<lorBase>().Select(r => r.Title));
            Assert.Null(ctx.Dictionary.GetTitles("TEXT"));
            Assert.Null(ctx.Dictionary.GetTitles(""));
        }

        [Fact]
        public void LookupsResolveCodesAndNamesByID()
        {
            RootContext ctx = Db.Context();
            dorSysAppRole mgr = Roles.Add(ctx, 7, "MGR");
            // The lookup takes a factory rather than a dictionary; a null factory is refused with
            // ValidationException.
            lomBase<lorSysAppRole> lookup = new lomBase<lorSysAppRole>(() => ctx.Dictionary.Get<loSysAppRole>());

            Assert.Equal("MGR", lookup.GetCode(mgr.ID));
            Assert.Equal("MGR name", lookup.GetName(mgr.ID));
            // ID 0 gives code "" and name null; unknown ID 99 gives its own number as code and a
            // null name.
            Assert.Equal("", lookup.GetCode(0));
            Assert.Null(lookup.GetName(0));
            Assert.Equal("99", lookup.GetCode(99));
            Assert.Null(lookup.GetName(99));
            Assert.Equal(0, lookup.Load(null));
            Assert.Throws<ValidationException>(() => new lomBase<lorSysAppRole>(null));

            ILookupable entry = new lorEntry(5, "KG");
            Assert.Equal("KG", entry.LookupCode);
            // A lorEntry reports itself blocked for list lookups and not inactive, and its title
            // is its code.
            Assert.True(((IListLookupable)entry).LookupBlocked);
            Assert.False(new lorEntry(0, "").Inactive);
            Assert.Equal("KG", ((lorBase)entry).Title);
        }

        [Fact]
        public void TheLoginGridHasOneChildPerApplicationRole()
        {
            RootContext ctx = Db.Context();
            Roles.Login(ctx, 9, 4);
            boSysLoginRole grid = new boSysLoginRole(ctx);
            // Before Init the grid has no logins to pair, so Load gives an empty list.
            grid.Load(0);
            Assert.Empty(grid.List);

            grid.Init(new[] { new recSysAppRole(7, "Sales"), new recSysAppRole(8, "Stock") },
                new[] { new recSysLoginRole(9, "ANN", "Ann"), new recSysLoginRole(10, "BOB", "Bob"), new recSysLoginRole(11, "CY", "Cy") });
            grid.Load(0);

            // Three logins times two applications: each login gets one child per application, in
            // application order.
            Assert.Equal(new[] { 2, 2, 2 }, grid.Select(r => r.Roles.Count));
            Assert.Equal(new[] { "Sales", "Stock" }, grid[0].Roles.Select(r => r.Name));
            // grid[1]'s first child carries ID 0 while grid[0]'s carries 9.
            Assert.Equal(new[] { 9, 0 }, new[] { grid[0].Roles[0].ID, grid[1].Roles[0].ID });
            Assert.Equal("ANN", grid[0].Code);
            Assert.Same(grid[0], grid[0].Roles.Login);
        }
    }
}
