/*
 * Tests record-level behaviour: IEditableObject edits, TransactionCtx with joined records and
 * nesting, property and field change notification, change bits 0 to 31 on data and business
 * objects, and posting, resyncing and deleting a single role through boRoleRecord against an
 * in-memory database. The small subclasses only expose protected base members. Every borRole here
 * starts as a stored Unchanged row with ID 1.
 */
using System.Collections.Generic;
using System.ComponentModel;
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using Xunit;

namespace MELDADEX.APP.Tests
{
    public class bodFlags : bodBase
    {
        public void Change(int bit, string field) { RegisterChange(bit, field); }
        public bool Bit(int bit) { return GetDataStatus(bit); }
        public void Accept() { AcceptChanges(); }
    }

    public class boFlags : boBaseObject<aoRoleList>
    {
        public boFlags(IBusinessContext ctx) : base(ctx) { }

        public void Change(int bit, string field) { RegisterChange(bit, field); }
        public bool Bit(int bit) { return GetDataStatus(bit); }
        public void Accept() { AcceptChanges(); }
        /// <summary>
        /// Reads one role by ID through the action; an absent ID gives null.
        /// </summary>
        public object Role(int id) { return BaseGet(ParamEncoder.EncodeKey(id), null); }
    }

    public class boRoleRecord : boBaseRecord<borRole, dorSysAppRole, aoRoleList>
    {
        public boRoleRecord(IBusinessContext ctx) : base(ctx) { }

        public bool Save(borRole bor) { return UpdateCore(bor); }
        public bool Remove(borRole bor) { return DeleteCore(bor); }
        public object Extract(borRole bor) { return ExtractCore(bor, true, null); }
        public bool CanResync(borRole bor) { return ValidateResync(bor); }
    }

    public class RecordTests
    {
        private static borRole Stored(string code = "A")
        {
            return new borRole(new dorSysAppRole { ID = 1, Code = code, RecState = DataRecState.Unchanged });
        }

        [Fact]
        public void AnEditIsCancelledOrEnded()
        {
            borRole bor = Stored();
            IEditableObject edit = bor;

            // CancelEdit restores the value from before BeginEdit.
            edit.BeginEdit();
            bor.Code = "B";
            Assert.True(bor.RecordInEdit);
            edit.CancelEdit();
            Assert.Equal("A", bor.Code);

            edit.BeginEdit();
            bor.Code = "C";
            edit.EndEdit();
            // After EndEdit, CancelEdit changes nothing and the record is no longer in edit.
            edit.CancelEdit();
            Assert.Equal("C", bor.Code);
            Assert.False(bor.RecordInEdit);
        }

        [Fact]
        public void ATransactionCommitsOrRollsBackItsMembers()
        {
            borRole bor = Stored();
            borRole other = Stored("O");
            List<string> events = new List<string>();
            bor.PropertyChanged += (s, e) => events.Add(e.PropertyName ?? "*");

            using (TransactionCtx tx = bor.BeginTransaction())
            {
                // Joining the same record twice is allowed.
                tx.Join(other);
                tx.Join(other);
                bor.Code = "T";
                other.Code = "J";
                Assert.Equal("A", Stored().Code);
                // No change is announced during the transaction; commit then raises a single
                // PropertyChanged with a null name, logged as "*".
                Assert.Empty(events);
                tx.Commit();
            }
            Assert.Equal(new[] { "T", "J" }, new[] { bor.Code, other.Code });
            Assert.Equal(new[] { "*" }, events);

            using (TransactionCtx tx = bor.BeginTransaction())
            {
                // Disposing without Commit rolls back every member and ends the transaction.
                tx.Join(other);
                bor.Code = "X";
                other.Code = "Y";
            }
            Assert.Equal(new[] { "T", "J" }, new[] { bor.Code, other.Code });
            Assert.False(bor.RecordInTran);
        }

        [Fact]
        public void AnUncommittedInnerLevelRollsBackTheWhole()
        {
            borRole bor = Stored();

            TransactionCtx outer = bor.BeginTransaction();
            using (TransactionCtx inner = bor.BeginTransaction())
            {
                // A nested BeginTransaction returns the same context as the outer one.
                Assert.Same(outer, inner);
                bor.Code = "B";
            }
            // An inner level left uncommitted rolls back the whole transaction, even though the
            // outer level commits.
            outer.Commit();
            outer.Dispose();
            Assert.Equal("A", bor.Code);

            outer = bor.BeginTransaction();
            using (TransactionCtx inner = bor.BeginTransaction())
            {
                bor.Code = "C";
                inner.Commit();
                // An inner Commit keeps the transaction open until the outer level commits.
                Assert.True(bor.RecordInTran);
            }
            outer.Commit();
            outer.Dispose();
            Assert.Equal("C", bor.Code);
        }

        [Fact]
        public void ChangesAreNotifiedByPropertyOrField()
        {
            borRole bor = Stored();
            List<string> events = new List<string>();
            bor.PropertyChanged += (s, e) => events.Add("p:" + e.PropertyName);
            bor.FieldChanged += (s, e) => events.Add("f:" + e.FieldName);

            bor.Code = "B";
            bor.FieldEvents = true;
            bor.Code = "C";
            bor.UnregisterEvents();
            bor.Code = "D";

            // Before FieldEvents is set, a change raises only PropertyChanged; once it is set,
            // only FieldChanged; after UnregisterEvents, neither.
            Assert.Equal(new[] { "p:Code", "f:Code" }, events);
            Assert.True(bor.HasChanges());
            bor.AcceptChanges();
            Assert.False(bor.HasChanges());
        }

        [Fact]
        public void ChangeFlagsAreBitsZeroToThirtyOne()
        {
            bodFlags dat = new bodFlags();
            boFlags obj = new boFlags(Db.Context());
            List<string> events = new List<string>();
            dat.PropertyChanged += (s, e) => events.Add(e.PropertyName);
            obj.PropertyChanged += (s, e) => events.Add(e.PropertyName);

            // Bits outside 0 to 31 set no flag but still raise PropertyChanged with the field
            // name.
            dat.Change(32, "none");
            obj.Change(-1, "none");
            Assert.False(dat.HasChanges || obj.HasChanges);

            dat.Change(31, "d");
            obj.Change(3, "o");
            Assert.True(dat.Bit(31) && obj.Bit(3) && !obj.Bit(4));
            Assert.Equal(new[] { "none", "none", "d", "o" }, events);

            dat.Accept();
            obj.Accept();
            Assert.False(dat.HasChanges || obj.HasChanges);
        }

        [Fact]
        public void ASingleRecordIsPostedResyncedAndDeleted()
        {
            RootContext ctx = Db.Context();
            boRoleRecord record = new boRoleRecord(ctx);
            List<object> completed = new List<object>();
            record.onUpdateRecordCompleted += (fields, state) => completed.Add(fields["Code"] + "/" + state);

            borRole bor = new borRole(new dorSysAppRole { AppID = 7, Code = "A", RecState = DataRecState.Created });
            // A record that has never been saved cannot be resynced; Save inserts it and it gets a
            // positive database ID.
            Assert.False(record.CanResync(bor));
            Assert.True(record.Save(bor));
            Assert.True(bor.ID > 0);
            Assert.True(record.CanResync(bor));
            // Saving again with no change returns false.
            Assert.False(record.Save(bor));

            bor.Code = "B";
            Assert.True(record.Save(bor));
            Assert.Equal("B", ((dorSysAppRole)new boFlags(ctx).Role(bor.ID)).Code);
            // Each completion reports the state the record had before the post: Created for the
            // insert, Unchanged for the update.
            Assert.Equal(new[] { "A/Created", "B/Unchanged" }, completed);
            Assert.Equal("B", ((dorSysAppRole)record.Extract(bor)).Code);

            // Remove deletes the row and marks the record Deleted; a second Remove returns false.
            Assert.True(record.Remove(bor));
            Assert.Equal(DataRecState.Deleted, bor.RecordState);
            Assert.Null(new boFlags(ctx).Role(bor.ID));
            Assert.False(record.Remove(bor));
        }
    }
}
