/*
 * Provides a nestable transaction scope over transactional objects and a base collection of
 * business records held in a bocBindingList. TransactionCtx counts nested begins and commits. It
 * commits the owner and every joined object only when the outermost level commits, and rolls all
 * of them back on the last Dispose if a level was left uncommitted. bocBase keys items by ID,
 * gives added items negative temporary IDs, updates a listed item from a detached edited copy, and
 * packs records sorted for storage. It reaches protected record members through a borBase Proxy,
 * and bocBaseEdit makes its edit operations public.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;

using MELDADEX.APP.DB;
using MELDADEX.APP.Common;

namespace MELDADEX.APP.BO
{
    public class FieldChangedEventArgs : EventArgs
    {
        public readonly string FieldName;
        public FieldChangedEventArgs(string fieldName)
        {
            FieldName = fieldName;
        }
    }
    public class TransactionCtx : IDisposable
    {
        List<ITransactionalObject> _children;
        ITransactionalObject _owner;
        /// <summary>
        /// _tnxCount counts begins not yet disposed and _lastTnx counts begins not yet committed;
        /// both are 1 once the constructor finishes.
        /// </summary>
        int _tnxCount;
        int _lastTnx;

        public TransactionCtx(ITransactionalObject owner)
        {
            if (owner == null) {
                throw new ArgumentNullException("owner");
            }

            _children = new List<ITransactionalObject>();
            _tnxCount = 0;
            _lastTnx = 0;

            _owner = owner;
            // The owner enters the transaction before the first level is counted.
            _owner.BeginTransaction(this);

            Begin();
        }

        /// <summary>
        /// The owner and objects already joined are skipped, so each object receives
        /// BeginTransaction once per context.
        /// </summary>
        public void Join(ITransactionalObject obj)
        {
            if (obj == _owner) {
                return;
            }
            if (_children.Contains(obj)) {
                return;
            }

            obj.BeginTransaction(this);
            _children.Add(obj);
        }
        public void Begin() // increase context tnx count
        {
            _tnxCount++;
            _lastTnx++;
        }
        public void Commit()
        {
            // Example with one nested level: the counts start at 2 and 2. The inner Commit lowers
            // _lastTnx to 1, and only the outer Commit, seeing 1, commits the children and then
            // the owner, leaving 0. While _lastTnx is below _tnxCount, Commit does nothing.
            if (_lastTnx < _tnxCount) {
                return;
            }
            if (_lastTnx == 1) { // last tnx
                foreach (ITransactionalObject obj in _children) {
                    obj.CommitTransaction();
                }
                _owner.CommitTransaction();
            }
            _lastTnx--;
        }
        public void Dispose()
        {
            // Rollback happens only when the outermost scope is disposed with a level still
            // uncommitted. Example: the counts are 2 and 2, and the inner scope is disposed
            // without Commit, leaving _tnxCount at 1. The outer Commit then lowers _lastTnx from 2
            // to 1 without committing. The final Dispose sees 0 and 1 and rolls back the children
            // and the owner.
            _tnxCount--;
            if (_tnxCount != 0) {
                return;
            }

            if (_lastTnx <= 0) {
                return;
            }

            foreach (ITransactionalObject obj in _children) {
                obj.RollbackTransaction();
            }           
            _owner.RollbackTransaction();
        }
    }

    public abstract class bocBase<TItem, TRecord> : IEnumerable<TItem>
        where TItem : borBase<TRecord>
        where TRecord : dorBase
    {
        protected readonly bocBindingList<TItem, TRecord> _list;
        /// <summary>
        /// Gives this collection access to the protected record hooks of its items.
        /// </summary>
        protected readonly borBase<TRecord>.Proxy _proxy;
        /// <summary>
        /// Starts at 0 and is decremented before use, so added items receive IDs -1, -2 and so on.
        /// </summary>
        protected int _lastIndex;

        public bocBase()
        {
            _list = new bocBindingList<TItem, TRecord>();
            _proxy = new borBase<TRecord>.Proxy();
        }

        public IBindingList List { get { return _list; } }
        public int Count { get { return _list.Count; } }
        public IEnumerator<TItem> GetEnumerator() { return _list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        public TItem this[int index]
        {
            // An out-of-range index returns null instead of throwing.
            get { return (index < 0 || index >= _list.Count) ? null : _list[index]; }
        }

        public TItem Get(int ID) { return _list.Get(ID); }

        /// <summary>
        /// Returns null when no item has the ID or the item does not implement IRecordCopy.
        /// Otherwise the copy is detached so it can be edited and later passed to Save.
        /// </summary>
        protected TItem CopyCore(int ID, bool clone)
        {
            IRecordCopy<TItem> cpy;
            TItem bor = Get(ID);
            // copy concrete object only
            cpy = bor as IRecordCopy<TItem>;
            if (cpy == null) {
                return null;
            }
            bor = cpy.Copy(clone);
            if (bor != null) {
                _proxy.Detach(bor, clone);
            }
            return bor;
        }

        protected bool SaveCore(TItem bor)
        {
            if (bor == null) {
                throw new ArgumentNullException("bor");
            }
            // ID 0 marks a record never added, so it is appended; any other ID updates the listed
            // item with that ID.
            return (bor.ID == 0) 
                ? AddCore(bor) 
                : UpdateCore(bor);
        }
        protected bool AddCore(TItem bor)
        {
            if (bor == null) {
                throw new ArgumentNullException("bor");
            }
            // Only a detached record is accepted; for any other state it returns false and the
            // list is left unchanged.
            if (bor.RecordState != DataRecState.Detached) {
                return false;
            }
            _proxy.BeforeUpdate(bor);
            // The ID is written to the record through the proxy before Attach marks it added and
            // before the list stores it.
            _proxy.Get(bor).ID = --_lastIndex;
            _proxy.Attach(bor, false);
            _list.Add(bor);
            RecordInsert(bor);
            return true;
        }
        protected bool UpdateCore(TItem bor)
        {
            IRecordCopy<TItem> cpy;

            if (bor == null) {
                throw new ArgumentNullException("bor");
            }
            // bor is the detached edited copy, and the listed item with the same ID receives its
            // data. Returns false when no such item exists or the item cannot copy.
            if (bor.RecordState != DataRecState.Detached) {
                return false;
            }
            TItem rec = Get(bor.ID);
            cpy = rec as IRecordCopy<TItem>;
            if (cpy == null) {
                return false;
            }
            _proxy.BeforeUpdate(bor);
            // RecordDelete runs before the copy and RecordInsert after it, so overrides see the
            // old values removed and the new ones added.
            RecordDelete(rec);
            cpy.Copy(bor, false);
            _proxy.Attach(rec, true);
            RecordInsert(rec);

            return true;
        }
        protected void DeleteCore(int ID)
        {
            TItem bor = Get(ID);
            if (bor == null) {
                return;
            }
            DeleteCore(bor);
        }
        protected void DeleteCore(TItem bor)
        {
            if (bor == null) {
                throw new ArgumentNullException("bor");
            }
            // Only records in state Added, Readonly or Unchanged are deleted; others are ignored.
            if (!bor.RecordIsValid) {
                return;
            }
            // The order is: delete hook, mark Deleted, remove from the list, then the derived
            // RecordDelete.
            _proxy.BeforeDelete(bor);
            _proxy.Delete(bor);
            _list.Remove(bor);
            RecordDelete(bor);
        }

        public bool HasChanges()
        {
            return _list.HasChanges();
        }
        public List<TItem> GetChanges()
        {
            return _list.GetChanges();
        }
        public List<TItem> GetItems()
        {
            return _list.GetItems();
        }
        public void Reset()
        {
            _list.ResetBindings();
        }

        protected void AcceptChanges()
        {
            _list.AcceptChanges();
        }

        // NOTE: merge changes
        protected TItem RecordSync(TRecord dor, int ID)
        {
            // Loads dor into the item found by ID and returns null when there is none. If the
            // loaded record carries another ID, ItemMap is re-keyed: an item added as -1 whose
            // record now has ID 42 moves from key -1 to key 42.
            TItem bor = Get(ID);

            if (bor != null) {
                _proxy.Load(bor, dor);
                if (bor.ID != ID) {
                    _list.ItemMap.Remove(ID);
                    _list.ItemMap[bor.ID] = bor;
                }
            }

            return bor;
        }

        protected TRecord[] Pack(bool complete)
        {
            List<TRecord> list = new List<TRecord>();
            foreach (TItem bor in _list.ItemMap.Values) {
                // With complete false, only items reporting changes are packed.
                if (!complete) {
                    if (!bor.HasChanges()) {
                        continue;
                    }
                }
                list.Add(_proxy.Pack(bor));
            }
            list.Sort(dorBase.Compare);
            // Returns null rather than an empty array when nothing was packed.
            return (list.Count > 0) ? list.ToArray() : null;
        }

        /// <summary>
        /// Hooks for derived collections to track items as they enter or leave the list; both are
        /// empty here.
        /// </summary>
        protected virtual void RecordInsert(TItem bor) { }
        protected virtual void RecordDelete(TItem bor) { }

        protected void SuppressNotification()
        {
            _list.SuppressNotification();
        }
        protected void ResumeNotification()
        {
            _list.ResumeNotification();
        }

        protected void ClearItems()
        {
            _list.Clear();
        }
        protected void ClearItem(int index)
        {
            _list.ClearItem(index);
        }
        protected void LoadItem(TItem bor)
        {
            _list.Load(bor, false);
        }
        protected void LoadItem(TItem bor, bool add)
        {
            _list.Load(bor, add);
        }
        protected void Load()
        {
            _list.Load(null, null);
        }
        protected void Load(Comparison<TItem> sort)
        {
            _list.Load(null, sort);
        }
        protected void Load(Predicate<TItem> find, Comparison<TItem> sort)
        {
            _list.Load(find, sort);
        }
    }
    public abstract class bocBaseEdit<TItem, TRecord> : bocBase<TItem, TRecord>
        where TItem : borBase<TRecord>
        where TRecord : dorBase
    {
        public TItem Copy(int ID, bool clone)
        {
            return CopyCore(ID, clone);
        }

        public bool Save(TItem bor)
        {
            return SaveCore(bor);
        }
        public bool Add(TItem bor)
        {
            return AddCore(bor);
        }
        public bool Update(TItem bor)
        {
            return UpdateCore(bor);
        }

        public void Delete(int ID)
        {
            DeleteCore(ID);
        }
        public void Delete(TItem bor)
        {
            DeleteCore(bor);
        }
    }
}
