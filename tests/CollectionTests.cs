/*
 * Tests four collection styles over roles: an in-memory keyed collection, a worksheet filled
 * through the action, an editable list and a read-only view list, and a report. Between them they
 * pin temporary IDs, record states, ordering, insert and delete hooks and change events. Each
 * small subclass here only exposes protected base members or swaps a hook, so the tests can reach
 * them. The database tests start from ThreeRoles and expect its rows to take IDs 1, 2 and 3 in
 * insert order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;
using Xunit;

namespace MELDADEX.APP.Tests
{
    public class bocRoles : bocBaseEdit<borRole, dorSysAppRole>
    {
        /// <summary>
        /// Filled by the RecordInsert and RecordDelete overrides as "+code" and "-code", so a test
        /// can check which hooks the base collection calls and in what order.
        /// </summary>
        public List<string> Log = new List<string>();

        public void Fill(params dorSysAppRole[] dors)
        {
            // Fill loads with notification suppressed; the test's RecordChanged log shows no
            // entries for the three filled rows, only for the two later adds.
            SuppressNotification();
            foreach (dorSysAppRole dor in dors)
                LoadItem(new borRole(dor), true);
            ResumeNotification();
        }

        public void Show(Predicate<borRole> find, Comparison<borRole> sort) { Load(find, sort); }
        public dorSysAppRole[] Packed(bool complete) { return Pack(complete); }
        public void Accept() { AcceptChanges(); }
        public borRole Sync(dorSysAppRole dor, int id) { return RecordSync(dor, id); }
        protected override void RecordInsert(borRole bor) { Log.Add("+" + bor.Code); }
        protected override void RecordDelete(borRole bor) { Log.Add("-" + bor.Code); }
    }

    public class wsRoles : boBaseWorksheet<borRole, dorSysAppRole, aoRoleList>
    {
        public wsRoles(IBusinessContext ctx) : base(ctx) { }

        public void Fill()
        {
            // A null key decodes to 0, which the action reads as all rows.
            foreach (dorSysAppRole dor in ((dolRecord<dorSysAppRole>)BaseSelect(null, null, null, null)).List)
                LoadItem(new borRole(dor), true);
        }

        public bool Save(borRole bor) { return SaveCore(bor); }
        public borRole Copy(int id) { return CopyCore(id, false); }
        public void Remove(int id) { DeleteCore(id); }
        public dorSysAppRole[] Packed(bool complete) { return Pack(complete); }
        public borRole Sync(dorSysAppRole dor, int id) { return RecordSync(dor, id); }
    }

    public class RoleList : boListEdit<borRole, dorSysAppRole, aoRoleList>
    {
        public int Changed;

        public RoleList(IBusinessContext ctx) : base(ctx) { }

        protected override rrTable GetTable() { return TableSchema.Blank(doSysAppRole.TABLE, "ID", "Code"); }
        protected override borRole CreateRec(dorSysAppRole dor) { return new borRole(dor); }
        protected override void ListChanged() { Changed++; }
    }

    public class NoRoles : RoleList
    {
        public NoRoles(IBusinessContext ctx) : base(ctx) { }

        /// <summary>
        /// Returning null here lets a test check that Load leaves the list empty when no rows come
        /// back.
        /// </summary>
        protected override dolRecord<dorSysAppRole> SelectRec(int ID, string param) { return null; }
    }

    public class RoleView : boListView<borRole, dorSysAppRole, aoRoleList>
    {
        public RoleView(IBusinessContext ctx) : base(ctx) { }

        protected override rrTable GetTable() { return TableSchema.Blank(doSysAppRole.TABLE, "ID", "Code"); }
        protected override borRole CreateRec(dorSysAppRole dor) { return new borRole(dor); }
    }

    public class RoleReport : roBase<aoRoleList>
    {
        private object _data;

        public RoleReport(IBusinessContext ctx) : base(ctx) { }

        public override int ID { get { return 1; } }
        public override string Title { get { return "Roles"; } }
        public override object Dataset { get { return _data; } }
        protected override rrTableView GetTableView() { return new rrTableView(TableSchema.Blank(doSysAppRole.TABLE, "ID", "Code")) { FilterText = "" }; }
        public override ReportDescriptor GetReport() { return new ReportDescriptor(); }

        public override bool Generate()
        {
            // SortOrder 1 sends param "B", which aoRoleList reads as a Code filter, so the dataset
            // holds only role B; any other order returns every row.
            _data = BaseSelect(TableView.Query, null, null, (SortOrder == 1) ? "B" : null);
            return _data != null;
        }
    }

    public class CollectionTests
    {
        /// <summary>
        /// Builds a row in the Unchanged state, as if it had been read from storage.
        /// </summary>
        private static dorSysAppRole Row(int id, string code)
        {
            return new dorSysAppRole { ID = id, Code = code, RecState = DataRecState.Unchanged };
        }

        private static int[] IDs(IEnumerable<borRole> rows)
        {
            return rows.Select(r => r.ID).ToArray();
        }

        private static RootContext ThreeRoles()
        {
            // Each call gets a new in-memory database, so the IDs start again at 1.
            RootContext ctx = Db.Context();
            Roles.Add(ctx, 7, "A");
            Roles.Add(ctx, 7, "B");
            Roles.Add(ctx, 7, "C");
            return ctx;
        }

        [Fact]
        public void AKeyedCollectionCopiesAddsUpdatesDeletesAndPacks()
        {
            bocRoles roles = new bocRoles();
            List<string> changed = new List<string>();
            ((bocBindingList<borRole, dorSysAppRole>)roles.List).RecordChanged += (s, e) => changed.Add(e.ChangeType + ":" + e.ID);
            roles.Fill(Row(1, "A"), Row(2, "B"), Row(3, "C"));

            // A copy of record 1 is detached and stands apart from the collection until Update
            // writes it back.
            borRole copy = roles.Copy(1, false);
            Assert.Equal(DataRecState.Detached, copy.RecordState);
            // Updating with the stored record itself, which has no edits, is refused and returns
            // false.
            Assert.False(roles.Update(roles.Get(2)));
            copy.Code = "A2";
            // Update copies the edited values into the stored record and leaves it Unchanged.
            Assert.True(roles.Update(copy));
            Assert.Equal("A2", roles.Get(1).Code);
            Assert.Equal(DataRecState.Unchanged, roles.Get(1).RecordState);

            // New records get temporary negative IDs in the order they are added: -1 for N, then
            // -2.
            borRole added = new borRole(null);
            added.Code = "N";
            Assert.True(roles.Save(added));
            Assert.True(roles.Add(new borRole(null)));
            Assert.Equal(new[] { -1, -2 }, new[] { added.ID, roles[4].ID });
            Assert.Equal(DataRecState.Added, added.RecordState);

            // Deleting the absent key 99 is expected to pass without error.
            roles.Delete(2);
            roles.Delete(99);
            Assert.Null(roles.Get(2));
            // The deleted record stays among the items and is listed first, ahead of the rest in
            // load order.
            Assert.Equal(new[] { 2, 1, 3, -1, -2 }, IDs(roles.GetItems()));
            // Packed(false) returns only rows with changes (the two adds, the update and the
            // delete), while Packed(true) returns all five.
            Assert.Equal(new[] { -2, -1, 1, 2 }, roles.Packed(false).Select(d => d.ID));
            Assert.Equal(5, roles.Packed(true).Length);
            // The update shows up as "-A" then "+A2", a delete of the old code followed by an
            // insert of the new one; "+" alone is the add with a null Code.
            Assert.Equal(new[] { "-A", "+A2", "+N", "+", "-B" }, roles.Log);
            Assert.Equal(new[] { "RecordAdded:-1", "RecordAdded:-2" }, changed);

            // After Accept, the deleted row is gone and Packed(false) returns null instead of an
            // empty array.
            roles.Accept();
            Assert.False(roles.HasChanges());
            Assert.Equal(new[] { 1, 3, -1, -2 }, IDs(roles.GetItems()));
            Assert.Null(roles.Packed(false));

            // Sync rekeys the record with temporary ID -1 to the stored ID 10 and keeps the same
            // object, so the old key no longer finds it.
            Assert.Same(added, roles.Sync(Row(10, "N"), -1));
            Assert.Same(added, roles.Get(10));
            Assert.Null(roles.Get(-1));

            // Filters out C and sorts Code in descending order; the null code sorts lowest, so -2
            // comes last.
            roles.Show(r => r.Code != "C", (x, y) => String.Compare(y.Code, x.Code));
            Assert.Equal(new[] { 10, 1, -2 }, IDs(roles));
            // The indexer is by position, and position 9 is out of range, so it returns null.
            Assert.Null(roles[9]);
        }

        [Fact]
        public void AWorksheetSavesUpdatedRecordsOnly()
        {
            RootContext ctx = ThreeRoles();
            wsRoles sheet = new wsRoles(ctx);
            sheet.Fill();

            borRole copy = sheet.Copy(1);
            copy.Code = "A2";
            // Save returns false while the copy's state is not Updated, even though its Code
            // changed; MarkUpdated makes the same copy acceptable.
            Assert.False(sheet.Save(copy));
            copy.MarkUpdated();
            Assert.True(sheet.Save(copy));
            Assert.Equal("A2", sheet.Get(1).Code);

            borRole added = new borRole(new dorSysAppRole { Code = "N", RecState = DataRecState.Updated });
            Assert.True(sheet.Save(added));
            // A saved new record gets the temporary ID -1.
            Assert.Equal(-1, added.ID);

            sheet.Remove(2);
            Assert.Null(sheet.Get(2));
            // Count leaves out the removed row: A2, C and the new row remain.
            Assert.Equal(3, sheet.Count);
            // Packed(false) lists the add, the update and the delete.
            Assert.Equal(new[] { -1, 1, 2 }, sheet.Packed(false).Select(d => d.ID));
            Assert.True(sheet.HasChanges());

            Assert.Same(added, sheet.Sync(Row(50, "N"), -1));
            Assert.Same(added, sheet.Get(50));
            // Positional index 3 is past the three remaining rows.
            Assert.Null(sheet[3]);
        }

        [Fact]
        public void AnEditableListLoadsPagesUpdatesAndDeletes()
        {
            RootContext ctx = ThreeRoles();
            RoleList list = new RoleList(ctx);
            List<string> completed = new List<string>();
            list.onUpdateRecordCompleted += (fields, state) => completed.Add(fields["Code"] + "/" + state);

            list.Load(0);
            // With no record limit, Load(0) gets all three rows, with Pages and CurrentPage both 0
            // and the state Complete.
            Assert.Equal(new[] { 3, 0, 0 }, new[] { list.List.Count, list.Pages, list.CurrentPage });
            Assert.Equal(ListLoadState.Complete, list.State);
            // With MaxRecords set to 3, the same load reports Partial.
            list.View.MaxRecords = 3;
            list.Load(0);
            Assert.Equal(ListLoadState.Partial, list.State);
            // Page 2 matches the action's two-row pages: only C, with Pages 2 from (3+1)/2.
            list.Load(2);
            Assert.Equal(new[] { "C" }, list.Select(r => r.Code));
            Assert.Equal(ListLoadState.Page, list.State);
            Assert.Equal(new[] { 2, 2 }, new[] { list.Pages, list.CurrentPage });

            list.View.MaxRecords = 0;
            list.Load(0);
            // The edited existing row reports Unchanged and the new row reports Detached; the
            // handler gets the state the row had before the post, and the new row then takes
            // database ID 4.
            list[0].Code = "Z";
            list.Update(list[0]);
            borRole added = (borRole)list.List.AddNew();
            added.Code = "N";
            // Updates by list position; the added row sits at index 3, after Z, B and C.
            list.Update(3, false);
            Assert.Equal(new[] { "Z/Unchanged", "N/Detached" }, completed);
            Assert.Equal(4, added.ID);
            // ListChanged ran once for each of the two updates.
            Assert.Equal(2, list.Changed);

            Roles.Add(ctx, 7, "E");
            // Resync pulls role E, inserted straight into the database, and appends it at the end,
            // where FindIndex finds it under the key string "5".
            Assert.True(list.Resync(5));
            Assert.Equal(list.List.Count - 1, list.FindIndex("5"));
            // Delete(2, true) removes the row with ID 2 (B); after Z is also deleted, only IDs 3,
            // 4 and 5 are left in the database.
            list.Delete(2, true);
            list.Delete(list[0]);
            Assert.Equal(new[] { "C", "N", "E" }, list.Select(r => r.Code));
            // Resync of a deleted ID or of 0 returns false.
            Assert.False(list.Resync(2));
            Assert.False(list.Resync(0));
            Assert.Equal(new[] { 3, 4, 5 }, doSysAppRole.Select(ctx.Database.DefaultScope, 0).Select(r => r.ID));

            NoRoles none = new NoRoles(ctx);
            none.Load(1);
            Assert.Empty(none.List);
        }

        [Fact]
        public void AViewListLoadsByKeyOrPageAndResyncs()
        {
            RootContext ctx = ThreeRoles();
            RoleView view = new RoleView(ctx);

            // An empty string loads nothing and returns false; "B" goes to the action as a Code
            // filter.
            Assert.False(view.Load(""));
            Assert.True(view.Load("B"));
            Assert.Equal(new[] { 2 }, IDs(view));
            // Page 1 holds the first two rows.
            view.Load(1);
            Assert.Equal(new[] { 1, 2 }, IDs(view));
            Assert.Equal(ListLoadState.Page, view.State);

            // Changes the row behind the list; Resync(1) refreshes it in place.
            ctx.Database.DefaultScope.Execute("UPDATE MELDADEX_ApplicationRole SET Code = @p0 WHERE ID = @p1", "A2", 1);
            Assert.True(view.Resync(1));
            Assert.Equal("A2", view[0].Code);
            // Resync of an ID not yet in the list adds the row, here at index 2.
            Assert.True(view.Resync(3));
            Assert.Equal(2, view.FindIndex(view[2]));

            // Deletes from both the list and the database.
            view.Delete(3, true);
            Assert.Equal(new[] { 1, 2 }, IDs(view));
            Assert.False(view.Resync(3));
            Assert.Equal(2, doSysAppRole.Select(ctx.Database.DefaultScope, 0).Length);
        }

        [Fact]
        public void AReportRoutesToItsAction()
        {
            RootContext ctx = ThreeRoles();
            RoleReport report = new RoleReport(ctx);

            // The table view starts with an empty FilterText, yet GetFilterText returns null for
            // it; once text is set, that text is returned.
            Assert.Null(report.GetFilterText());
            report.TableView.FilterText = "Code = B";
            Assert.Equal("Code = B", report.GetFilterText());
            Assert.True(report.AccessOK());

            // Default sort: no param, so all three roles.
            Assert.True(report.Generate());
            Assert.Equal(3, ((dolRecord<dorSysAppRole>)report.Dataset).List.Length);
            report.SortOrder = 1;
            Assert.True(report.Generate());
            Assert.Equal("B", ((dolRecord<dorSysAppRole>)report.Dataset).List.Single().Code);
        }
    }
}
