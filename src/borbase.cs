/*
 * Wraps a data record in a business object. borBaseRO holds the record, its state checks and its
 * init hooks, and borBase adds editing, transactions and change notification. During a transaction
 * REC reads and writes a cloned working record that Commit copies back and Rollback discards.
 * IEditableObject edits keep a clone to restore on cancel, and in xRecordBuildMode Load or Edit a
 * further clone xREC is taken at load or at the start of an edit or transaction. Notifications are
 * held back while a transaction is open. The nested proxy classes let collections such as bocBase
 * call the protected record hooks.
 */
using System;
using System.ComponentModel;
using System.Threading;
using MELDADEX.APP.DB;
using MELDADEX.APP.Common;

namespace MELDADEX.APP.BO
{
    public abstract partial class borBaseRO<T0>
        : IRecordKEY 
        where T0 : dorObject
    {
        /// <summary>
        /// The stored record; subclasses reach it through REC.
        /// </summary>
        protected T0 _rec;

        public abstract int ID { get; }

        protected virtual T0 REC
        {
            get { return _rec; }
            // Rejects null and runs RecordBuild after every assignment.
            set
            {
                if (value == null) {
                    throw new ArgumentNullException("rec");
                }
                _rec = value;
                RecordBuild();
            }
        }
        public virtual string KEY { get { return ParamEncoder.EncodeKey(ID); } }

        /// <summary>
        /// Assigns the record, which runs RecordBuild, then calls the parameterless RecordInit
        /// hook.
        /// </summary>
        protected void RecordInit(T0 rec)
        {
            REC = rec;
            RecordInit();
        }
        protected virtual void RecordInit() { }
        protected virtual void RecordBuild() { }
        protected virtual void RecordBeforeDelete() { }
        /// <summary>
        /// Loads the record a post sent back; a reply that is no record leaves this one as it is.
        /// </summary>
        protected virtual void ObjectSynch(object dat, string key)
        {
            T0 rec = dat as T0;
            if (rec != null) {
                RecordInit(rec);
            }
        }
        protected virtual void RecordDelete() 
        {
            REC.RecState = DataRecState.Deleted;
        }

        public DataRecState RecordState { get { return REC.RecState; } }
        /// <summary>
        /// Added, Readonly and Unchanged count as valid; RecordExists leaves out Added.
        /// </summary>
        public bool RecordIsValid
        {
            get
            {
                return 
                    REC.RecState == DataRecState.Added ||
                    REC.RecState == DataRecState.Readonly ||
                    REC.RecState == DataRecState.Unchanged;
            }
        }
        public bool RecordExists
        {
            get
            {
                return 
                    REC.RecState == DataRecState.Readonly ||
                    REC.RecState == DataRecState.Unchanged;
            }
        }
        public virtual string RecordName { get { return null; } }

        /// <summary>
        /// Exposes protected hooks to collection code; the internal constructor limits creation to
        /// this assembly.
        /// </summary>
        public class ProxyRO
        {
            internal ProxyRO() { }
            public T0 Get(borBaseRO<T0> bor)
            {
                return bor.REC;
            }
            public void Load(borBaseRO<T0> bor, T0 dor)
            {
                bor.RecordInit(dor);
            }
            public void BeforeDelete(borBaseRO<T0> bor)
            {
                bor.RecordBeforeDelete();
            }
            public void Delete(borBaseRO<T0> bor)
            {
                bor.RecordDelete();
            }
            public void Resynch(borBaseRO<T0> bor, object dat, string key)
            {
                bor.ObjectSynch(dat, key);
            }
        }
        internal ProxyRO GetProxy() { return new ProxyRO(); }

        protected borBaseRO() { }
    }

    public abstract class borBase<T0>
        : borBaseRO<T0>
        , INotifyPropertyChanged
        , INotifyFieldChanged
        , ITransactionalObject
        , IEditableObject
        , IDataErrorInfo
        where T0 : dorObject
    {
        #region TNX HOLDERS

        /// <summary>
        /// Non-null while a transaction is open; REC then switches to _txRec.
        /// </summary>
        TransactionCtx _txCtx = null; // current transaction
        T0 _xrecord = null; // extended record
        /// <summary>
        /// Working clone of _rec while a transaction is open; REC reads and writes it instead of
        /// _rec.
        /// </summary>
        T0 _txRec = null; // TNX holder
        /// <summary>
        /// Clone taken at BeginEdit; CancelEdit restores it and EndEdit discards it.
        /// </summary>
        T0 _xrec = null; // end edit record
        bool _editMode = false;

        PropertyChangedEventHandler _propertyChanged; // notify listener for property changes
        FieldChangedEventHandler _fieldChanged; // notify listener for field changed

        #endregion

        #region STANDARD RECORD HANDLING

        /// <summary>
        /// Assignments made inside a transaction change only _txRec, so a rollback discards them.
        /// </summary>
        protected override T0 REC
        {
            get { return (_txCtx == null) ? _rec : _txRec; }
            set 
            {
                if (_txCtx == null) { _rec = value; }
                else { _txRec = value; }
                RecordBuild();
            }
        }
        protected virtual IBindingList RecordList { get { return null; } }

        // NOTE: reimplemented!!!
        protected override void RecordInit()
        {
            // Runs after RecordInit(rec) has set REC. It refreshes xREC, and outside a transaction
            // it drops any pending edit, so a freshly loaded record is not in edit mode.
            base.RecordInit();
            InitXREC();
            if (!RecordInTran) { // reset end edit
                _xrec = null;
                _editMode = false; // not in edit
            }
        }

        protected virtual T0 RecordPack()
        {
            return REC;
        }

        protected void RecordCopy(borBase<T0> bor)
        {
            // Clones the other object's record rather than sharing it, then initializes this
            // object with the clone.
            T0 crec = (T0)(bor.REC.Clone());
            RecordInit(crec);
        }

        protected virtual void RecordAttach(bool update)
        {
            // update true sets Unchanged, false sets Added.
            REC.RecState = (update) ? DataRecState.Unchanged : DataRecState.Added;
        }

        protected virtual void RecordDetach(bool clone)
        {
            // This default does not use the clone flag; it resets pending changes and sets the
            // state to Detached.
            REC.ResetChanges(DataRecState.Detached);
        }

        protected virtual void RecordBeforeUpdate() { }

        protected virtual object ObjectExtract(string key) { return RecordPack(); }

        #endregion

        #region EXTENDED RECORD HANDLING

        protected virtual xRecordBuildMode xRecordMode { get { return xRecordBuildMode.None; } }

        protected T0 xREC { get { return _xrecord; } set { _xrecord = value; } }

        /// <summary>
        /// Only Load mode keeps a clone from load time; every other mode clears xREC here.
        /// </summary>
        void InitXREC()
        {
            if (xRecordMode != xRecordBuildMode.Load) {
                xREC = null;
                return;
            }
            xREC = (T0)REC.Clone();
        }
        /// <summary>
        /// Takes the clone only once, only for Readonly records and only in Edit mode; it is called
        /// at BeginEdit and BeginTransaction.
        /// </summary>
        void SaveXREC()
        {
            if (xREC != null) {
                return;
            }
            if (REC.RecState != DataRecState.Readonly) {
                return;
            }
            if (xRecordMode != xRecordBuildMode.Edit) {
                return;
            }
            xREC = (T0)REC.Clone();
        }
        /// <summary>
        /// Clears xREC under the same conditions, at the end of an edit or transaction.
        /// </summary>
        void CleanXREC()
        {
            if (xREC == null) {
                return;
            }
            if (REC.RecState != DataRecState.Readonly) {
                return;
            }
            if (xRecordMode != xRecordBuildMode.Edit) {
                return;
            }
            xREC = null;
        }

        #endregion

        #region EDIT MANAGEMENT
        protected virtual bool IsEditableObject { get { return true; } }
        public bool RecordInEdit { get { return _editMode; } }

        void IEditableObject.BeginEdit()
        {
            if (!IsEditableObject) {
                return;
            }
            if (_editMode) {
                return;
            }

            // xREC is saved before RecordBeginEdit clones REC into _xrec.
            SaveXREC();

            RecordBeginEdit();
            _editMode = true;
        }
        void IEditableObject.CancelEdit()
        {
            if (!_editMode) {
                return;
            }
            // Edit mode is cleared first so it is already off while the override runs.
            _editMode = false;

            RecordCancelEdit();
            CleanXREC();
        }
        void IEditableObject.EndEdit()
        {
            if (!_editMode) {
                return;
            }
            _editMode = false;

            RecordEndEdit();
            CleanXREC();
        }

        protected virtual void RecordBeginEdit()
        {
            _xrec = (T0)REC.Clone();
        }
        protected virtual void RecordCancelEdit()
        {
            // Restores the clone from BeginEdit. A record that is still Detached and belongs to a
            // list, such as a new row, is then removed from that list.
            REC = _xrec;
            if (RecordList == null) {
                return;
            }
            if (REC.RecState != DataRecState.Detached) {
                return;
            }
            // remove object from the list
            RecordList.Remove(this);
        }
        /// <summary>
        /// Discards the edit clone. A detached record in a list becomes Added so that a later save
        /// treats it as new.
        /// </summary>
        protected virtual void RecordEndEdit()
        {
            _xrec = null;
            if (RecordList == null) {
                return;
            }
            if (REC.RecState != DataRecState.Detached) {
                return;
            }
            // commit next add
            REC.RecState = DataRecState.Added;
        }
        /// <summary>
        /// Ends a pending edit as EndEdit would, but not while a transaction is open.
        /// </summary>
        protected void RecordCommit()
        {
            if (RecordInTran) {
                return;
            }
            if (!_editMode) {
                return;
            }
            _editMode = false;
            RecordEndEdit();
            CleanXREC();
        }
        #endregion

        #region IDataErrorInfo
        string IDataErrorInfo.Error { get { return GetDataErrorInfo(); } }
        string IDataErrorInfo.this[string column] { get { return GetDataErrorInfo(column); } }

        protected virtual string GetDataErrorInfo()
        {
            return null;
        }
        protected virtual string GetDataErrorInfo(string column)
        {
            return null;
        }

        #endregion

        #region TRANSACTION MANAGEMENT

        public bool RecordInTran { get { return _txCtx != null; } }

        /// <summary>
        /// With no open transaction, creates a context whose constructor calls back into
        /// BeginTransaction(ctx) below. Otherwise it counts another level on the same context and
        /// returns it, so every call needs its own Commit and Dispose.
        /// </summary>
        public TransactionCtx BeginTransaction()
        {
            if (_txCtx == null) {
                return new TransactionCtx(this);
            }
            _txCtx.Begin();
            return _txCtx;
        }
        void ITransactionalObject.BeginTransaction(TransactionCtx ctx)
        {
            if (_txCtx != null) {
                // already in transaction
                return;
            }
            if (ctx == null) {
                throw new ArgumentNullException("ctx");
            }

            // SaveXREC reads REC, which must still resolve to _rec here. Setting _txCtx earlier
            // would make REC return _txRec, which RecordBeginTran has not yet created.
            SaveXREC();

            RecordBeginTran();

            // bind transaction to the transactional object
            // must be the last action
            _txCtx = ctx;
        }
        /// <summary>
        /// _txCtx is cleared first so REC points back to _rec for CleanXREC and RecordBuild, after
        /// RecordRollbackTran drops the working copy.
        /// </summary>
        void ITransactionalObject.RollbackTransaction()
        {
            if (_txCtx == null) {
                return;
            }

            // most be the first action
            _txCtx = null;

            RecordRollbackTran();
            CleanXREC();

            RecordBuild();
        }
        void ITransactionalObject.CommitTransaction()
        {
            if (_txCtx == null) {
                return;
            }

            // Copies the working record into _rec and ends a pending edit while the context is
            // still set. Clearing the context afterwards lets RegisterChange(null) raise
            // PropertyChanged, which NotifyChange skips during a transaction.
            RecordCommitTran();

            // must be the second action
            _txCtx = null;
            CleanXREC();

            RegisterChange(null);
        }

        protected virtual void RecordBeginTran()
        {
            // The working copy is a clone, so _rec keeps its values from before the transaction
            // until commit.
            _txRec = (T0)_rec.Clone();
        }
        protected virtual void RecordRollbackTran()
        {
            _txRec = null;
        }
        protected virtual void RecordCommitTran()
        {
            _rec = _txRec;
            if (!_editMode) {
                return;
            }
            _editMode = false;
            RecordEndEdit();
        }
        #endregion

        #region NOTIFICATION HANDLING

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Lock-free add: the combined delegate is stored only if the field still holds the
            // value that was read; otherwise the loop retries with the current value.
            add { PropertyChangedEventHandler oldHandler, startValue = _propertyChanged;
                do {
                    oldHandler = startValue;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Combine(oldHandler, value);
                    startValue = Interlocked.CompareExchange(ref _propertyChanged, newHandler, oldHandler);
                } while (!ReferenceEquals(oldHandler, startValue));
            }
            remove { PropertyChangedEventHandler oldHandler, startValue = _propertyChanged;
                do {
                    oldHandler = startValue;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Remove(oldHandler, value);
                    startValue = Interlocked.CompareExchange(ref _propertyChanged, newHandler, oldHandler);
                } while (!ReferenceEquals(oldHandler, startValue));
            }
        }

        protected virtual bool EnableFieldChange { get { return false; } }
        protected void RegisterChange(string field)
        {
            RegisterChange(0, field);
        }
        protected virtual void RegisterChange(int bit, string field)
        {
            // Records the change on the current record, which is the working copy if a transaction
            // is open, and then notifies; the one-argument overload passes bit 0.
            REC.RegisterChange(bit);
            NotifyChange(field);
        }

        /// <summary>
        /// Raises nothing while a transaction is open. An empty name raises PropertyChanged with a
        /// null name, meaning all properties. A named field goes to FieldChanged only when
        /// EnableFieldChange is true and there are subscribers; otherwise it falls back to
        /// PropertyChanged with that name.
        /// </summary>
        protected void NotifyChange(string field)
        {
            if (RecordInTran) {
                return;
            }
            // notify object changes
            if (String.IsNullOrEmpty(field)) {
                if (_propertyChanged != null) {
                    _propertyChanged(this, new PropertyChangedEventArgs(null));
                }
            }
            else {
                if (_fieldChanged != null && EnableFieldChange) {
                    _fieldChanged(this, new FieldChangedEventArgs(field));
                }
                else {
                    if (_propertyChanged != null) {
                        _propertyChanged(this, new PropertyChangedEventArgs(field));
                    }
                }
            }
        }
        /// <summary>
        /// Unlike NotifyChange there is no PropertyChanged fallback: nothing is raised unless
        /// FieldChanged is enabled and subscribed, and null or empty names are skipped.
        /// </summary>
        protected void NotifyChanges(params string[] fields)
        {
            if (RecordInTran) {
                return;
            }
            // notify object changes
            if (fields != null && _fieldChanged != null && EnableFieldChange) {
                foreach(string field in fields) {
                    if (!String.IsNullOrEmpty(field)) {
                        _fieldChanged(this, new FieldChangedEventArgs(field));
                    }
                }
            }
        }

        /// <summary>
        /// Drops all subscribers of both events.
        /// </summary>
        public void UnregisterEvents()
        {
            _propertyChanged = null;
            _fieldChanged = null;
        }

        public event FieldChangedEventHandler FieldChanged
        {
            add { FieldChangedEventHandler oldHandler, startValue = _fieldChanged;
                do {
                    oldHandler = startValue;
                    FieldChangedEventHandler newHandler = (FieldChangedEventHandler)Delegate.Combine(oldHandler, value);
                    startValue = Interlocked.CompareExchange(ref _fieldChanged, newHandler, oldHandler);
                } while (!ReferenceEquals(oldHandler, startValue));
            }
            remove { FieldChangedEventHandler oldHandler, startValue = _fieldChanged;
                do {
                    oldHandler = startValue;
                    FieldChangedEventHandler newHandler = (FieldChangedEventHandler)Delegate.Remove(oldHandler, value);
                    startValue = Interlocked.CompareExchange(ref _fieldChanged, newHandler, oldHandler);
                } while (!ReferenceEquals(oldHandler, startValue));
            }
        }

        #endregion

        #region PROXY AS CHANGE MANAGER

        /// <summary>
        /// HasChanges and AcceptChanges act on REC, so inside a transaction they see the working
        /// copy.
        /// </summary>
        public virtual bool HasChanges()
        {
            return REC.HasChanges();
        }
        public virtual void AcceptChanges()
        {
            REC.AcceptChanges();
        }

        internal Proxy GetEditProxy() { return new Proxy(); }

        /// <summary>
        /// Adds the editing hooks to ProxyRO; bocBase uses it to pack, attach, detach and prepare
        /// items.
        /// </summary>
        public class Proxy : borBaseRO<T0>.ProxyRO
        {
            internal Proxy() { }
            public T0 Pack(borBase<T0> bor)
            {
                return bor.RecordPack();
            }
            public void Copy(borBase<T0> bor, borBase<T0> bor2)
            {
                bor.RecordCopy(bor2);
            }
            public void Attach(borBase<T0> bor, bool update)
            {
                bor.RecordAttach(update);
            }
            public void Detach(borBase<T0> bor, bool clone)
            {
                bor.RecordDetach(clone);
            }
            public void BeforeUpdate(borBase<T0> bor)
            {
                bor.RecordBeforeUpdate();
            }
            public object Extract(borBase<T0> bor, string key)
            {
                return bor.ObjectExtract(key);
            }
        }

        #endregion
    }
}
