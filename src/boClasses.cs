/*
 * Defines layers of business objects over a shared business context. The base classes check or
 * wrap the context; change-tracking objects keep a 32-bit mask and raise PropertyChanged; record
 * classes post through a proxy for an action type; and list classes load pages or single records
 * into a BindingList. Every data call goes through Context.Proxy, with the action type given as a
 * generic argument. The borBase proxies move values between business records and data records
 * before and after each post.
 */
using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;

using MELDADEX.APP.DB;
using MELDADEX.APP.Common;

namespace MELDADEX.APP.BO
{
	/// <summary>
	/// Business base object. 
	/// </summary>
	public abstract class boBase
	{
		#region Referrals

		/// <summary>
		/// This constructor only checks the context. Storing it is left to each subclass, so
		/// bdoBase and bcoBase each keep their own field of a different type.
		/// </summary>
		public boBase(IBusinessContext ctx)
		{
			if (ctx == null)
				throw new ArgumentNullException("context");
		}

		#endregion
	}
	/// <summary>
	/// Business base document. 
	/// </summary>
	public abstract class bdoBase : boBase
	{
		private IBusinessContext m_context;

		#region Referrals

		public bdoBase(IBusinessContext ctx) : base(ctx)
		{
			this.m_context = ctx;
		}

		#endregion
		#region Invariants

		public IBusinessContext Context
		{
			get { return this.m_context; }
		}

		#endregion
		#region Methods

		public virtual void Load()
		{
		}

		#endregion
	}

	/// <summary>
	/// Base class providing business functions. 
	/// </summary>
	public abstract class bcoBase : boBase
	{
		private BusinessContext m_context;

		#region Referrals

		public bcoBase(IBusinessContext ctx)
			: base(ctx)
		{
			// A context that is already a BusinessContext is shared as is, and any other
			// implementation is wrapped in a new BusinessContext.
			if ((this.m_context = ctx as BusinessContext) == null)
				this.m_context = new BusinessContext(ctx);
		}

		#endregion
		#region Invariants

		public BusinessContext Context
		{
			get { return this.m_context; }
		}

		#endregion
	}
	/// <summary>
	/// Container for business objects. 
	/// </summary>
	public abstract class boBaseContainer : bcoBase, IAccessEntity
	{
		#region Construction

		public boBaseContainer(IBusinessContext ctx) : base(ctx)
		{
		}

		#endregion
		#region Overridables

		/// <summary>
		/// Grants every access token; subclasses override this to restrict access.
		/// </summary>
		public virtual bool AccessOK(AccessTokenType access)
		{
			return true;
		}

		#endregion
	}
	/// <summary>
	/// Base class for business objects requesting change notification.
	/// </summary>
	public abstract class boBaseObject : boBaseContainer, INotifyPropertyChanged
	{
        #region Internals
        /// <summary>
        /// Bit mask of changed data, with one bit for each index from 0 to 31; zero means no
        /// pending changes.
        /// </summary>
        private int m_change;

		#region Construction

		public boBaseObject(IBusinessContext ctx) : base(ctx)
		{
		}

		#endregion
		#region Modifiers

		/// <summary>
		/// Clears every bit at once, so HasChanges stays false until the next RegisterChange.
		/// </summary>
		protected void AcceptChanges()
		{
			m_change = 0;
		}
		/// <summary>
		/// Changes that name no bit all share bit 0.
		/// </summary>
		protected void RegisterChange(string field)
		{
			// mark the bit to indicate mod state 

			RegisterChange(0, field);
		}
		/// <summary>
		/// The bit is set before PropertyChanged is raised, so handlers already see HasChanges as
		/// true.
		/// </summary>
		protected virtual void RegisterChange(int bit, string field)
		{
			SetDataStatus(bit, true);
			NotifyChange(field);
		}
		protected void NotifyChange(string field)
		{
			if (PropertyChanged == null)
				return;

			PropertyChanged(this, new PropertyChangedEventArgs(field));
		}
		/// <summary>
		/// Indexes outside 0 to 31 are ignored, because 1 &lt;&lt; 32 on an int wraps back to bit
		/// 0. For example, SetDataStatus(3, true) sets m_change to 8, and SetDataStatus(3, false)
		/// clears it back to 0.
		/// </summary>
		protected void SetDataStatus(int bit, bool val)
		{
			if (bit < 0 || bit >= 32)
				return;

			if (val)
				m_change |= 1 << bit;
			else
				m_change &= ~(1 << bit);
		}
		/// <summary>
		/// Indexes out of range read as unchanged.
		/// </summary>
		protected bool GetDataStatus(int bit)
		{
			if (bit < 0 || bit >= 32)
				return false;

			return (m_change & (1 << bit)) != 0;
		}

		#endregion
		#region Invariants

		public bool HasChanges
		{
			// Bit 31 makes the mask negative, and this still counts as a change because the test
			// is against zero.
			get { return m_change != 0; }
		}

		#endregion
		#region Interfaces

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
        #endregion
	}
	/// <summary>
	/// Business object that accesses CLS through a business action.
	/// </summary>
	public abstract class boBaseObject<T0> : boBaseObject
		where T0 : aoBase
	{
		#region Referrals

		public boBaseObject(IBusinessContext ctx) : base(ctx)
		{
		}

		#endregion
		#region Events

		public event Action<Dictionary<string, object>, DataRecState> onUpdateRecordCompleted;

		#endregion
		#region Helpers

		/// <summary>
		/// Each helper routes to Context.Proxy with typeof(T0) as the action type, so the subclass
		/// picks the action through its generic argument.
		/// </summary>
		protected object BaseSelect(object query, object rec, string key, string param)
		{
			return this.Context.Proxy.Select(this.Context, typeof(T0), query, rec, key, param);
		}
		protected object BaseGet(string key, string param)
		{
			return this.Context.Proxy.Get(this.Context, typeof(T0), key, param);
		}
		protected object BasePost(object rec, string key, string param)
		{
			return this.Context.Proxy.Post(this.Context, typeof(T0), rec, key, param);
		}
		protected object BasePostAsync(BackgroundWorker worker, object rec, object query, string param)
		{
			return this.Context.Proxy.PostAsync(this.Context, typeof(T0), rec, query, param, worker);
		}
		#endregion
	}
	/// <summary>
	/// Business object that uses business action to post data.
	/// </summary>
	public abstract class boBaseRecord : boBaseContainer
	{
		#region Referrals

		public boBaseRecord(IBusinessContext ctx) : base(ctx)
		{
		}

		#endregion
		#region Helpers

		protected borBase<D>.Proxy GetProxy<D>() where D : dorObject
		{
			// Returns a new proxy on each call; the derived generic record class keeps one in
			// _proxy.
			return new borBase<D>.Proxy();
		}

		#endregion
	}
	/// <summary>
	/// Business object that uses business action to transport data.
	/// </summary>
	public abstract class boBaseRecord<TAction> : boBaseRecord
		where TAction : aoBase
	{
		#region Referrals

		public boBaseRecord(IBusinessContext ctx) : base(ctx)
		{
		}

		#endregion
		#region Helpers

		protected object GetRecord(string key, string param)
		{
			return this.Context.Proxy.Get(this.Context, typeof(TAction), key, param);
		}
		protected object PostRecord(object rec, string key, string param)
		{
			return this.Context.Proxy.Post(this.Context, typeof(TAction), rec, key, param);
		}

		#endregion
	}
	/// <summary>
	/// Business object that has a business object root.
	/// </summary>
	public abstract class boBaseRecord<T0, TRecord, TAction> : boBaseRecord<TAction>
		where T0 : borBase<TRecord>
		where TRecord : dorBase
		where TAction : aoBase
	{
		#region Internals

		/// <summary>
		/// Created once in the constructor and used for every extract, resynch and delete step on
		/// this record type.
		/// </summary>
		protected readonly borBase<TRecord>.Proxy _proxy;

		#endregion
		#region Events

		public event Action<Dictionary<string, object>, DataRecState> onUpdateRecordCompleted;

		#endregion
		#region Referrals

		public boBaseRecord(IBusinessContext ctx) : base(ctx)
		{
			_proxy = GetProxy<TRecord>();
		}

		#endregion
		#region Modifiers

		protected bool UpdateCore(T0 bor)
		{
			return UpdateCore(bor, null, null);
		}
		protected bool UpdateCore(T0 bor, string param)
		{
			return UpdateCore(bor, null, param);
		}
		/// <summary>
		/// Returns false without posting when the record has no changes. The state is read before
		/// BeforeUpdate and the post, so event handlers receive the state the record had before the
		/// save, together with its field names and values.
		/// </summary>
		protected bool UpdateCore(T0 bor, string key, string param)
		{
			if (bor == null)
				throw new ArgumentNullException("bor");

			if (!bor.HasChanges())
				return false;

			DataRecState state = bor.RecordState;

			_proxy.BeforeUpdate(bor);
			PostCore(bor, key, param);

			if (onUpdateRecordCompleted != null)
				onUpdateRecordCompleted(bor.ToFieldNameAndValueDictionary<T0, TRecord>(), state);

			return true;
		}
		protected void PostCore(T0 bor, string key)
		{
			PostCore(bor, key, null);
		}
		/// <summary>
		/// Extracts the data record, posts it, then copies the returned record back into bor
		/// through Resynch, so values set by the post flow back into the business record. If
		/// PostRecord throws, Resynch does not run.
		/// </summary>
		protected void PostCore(T0 bor, string key, string param)
		{
			if (bor == null)
				throw new ArgumentNullException("bor");

			object recPost = _proxy.Extract(bor, key);

			recPost = PostRecord(recPost, key, param);
			_proxy.Resynch(bor, recPost, key);
		}
		protected bool DeleteCore(T0 bor)
		{
			return DeleteCore(bor, null);
		}
		/// <summary>
		/// A record that does not exist yet is not posted, and false is returned. Otherwise the
		/// order is BeforeDelete, the DELETE post, then the local Delete, so the local record is
		/// cleared only after the post returns.
		/// </summary>
		protected bool DeleteCore(T0 bor, string param)
		{
			if (bor == null)
				throw new ArgumentNullException("bor");

			if (!bor.RecordExists)
				return false;

			_proxy.BeforeDelete(bor);
			// The delete command travels in the key argument of the post.
			PostRecord(_proxy.Get(bor), ActionCommand.DELETE, param);
			_proxy.Delete(bor);

			return true;
		}

		#endregion
		#region Extractors

		/// <summary>
		/// With update set to true, the BeforeUpdate step runs first, as it does in UpdateCore
		/// before its post.
		/// </summary>
		protected object ExtractCore(T0 bor, bool update, string key)
		{
			if (bor == null)
				throw new ArgumentNullException("bor");
			if (update)
				_proxy.BeforeUpdate(bor);

			return _proxy.Extract(bor, key);
		}
		/// <summary>
		/// Only reports RecordExists; bor itself is not changed.
		/// </summary>
		protected bool ValidateResync(T0 bor)
		{
			if (bor == null)
				throw new ArgumentNullException("bor");

			return bor.RecordExists;
		}

		#endregion
	}
	/// <summary>
	/// Base for business containers.
	/// </summary>
	public abstract class boBaseList : boBaseContainer
	{
        #region Internals
        /// <summary>
        /// Filtered view over the table from GetTable; its Query and MaxRecords drive loading and
        /// the completeness check.
        /// </summary>
        private rrTableView m_view;
        private ListLoadState m_state;
        /// <summary>
        /// Stays 0 except after paged loads.
        /// </summary>
        private int m_pages;
        private int m_currentPage;
        #region Abstracts
        /// <summary>
        /// Called from the constructor before any derived constructor body runs. An override can
        /// therefore use only derived fields set by initializers, not fields assigned in its own
        /// constructor.
        /// </summary>
        protected abstract rrTable GetTable();
		#endregion
        #region Construction

        public boBaseList(IBusinessContext ctx)
            : base(ctx)
        {
            m_view = new rrTableView(GetTable());
            // The list starts as Complete with no pages until the first load.
            m_state = ListLoadState.Complete;
            m_pages = 0;
            m_currentPage = 0;
        }
        #endregion

        #endregion
		#region Invariants

        public abstract IBindingList List { get; }
        public rrTableView View
        {
            get { return m_view; }
        }
        public ListLoadState State
        {
            get { return m_state; }
        }
        public int Pages
        {
            get { return m_pages; }
        }
        public int CurrentPage
        {
            get { return m_currentPage; }
        }

        #endregion
        #region Modifiers
        /// <summary>
        /// The base versions load nothing: Load(string) and Resync return false.
        /// </summary>
        public virtual bool Load(string key) { return false; }
        public abstract void Load(int page);
		public virtual bool Resync(int key)
		{
			return false;
		}

		#endregion
        #region Utilities
        /// <summary>
        /// Indexes are enabled only when the view has a record limit above zero.
        /// </summary>
        public void Prepare()
        {
            if (View.MaxRecords <= 0)
                return;

            Context.TableSchema.EnableIndexes(View.Table);
        }
        #endregion
        #region Helpers
        /// <summary>
        /// A nonzero page count marks a paged load. A negative count keeps the page total from the
        /// previous load while the current page is still updated. Without paging, the list is
        /// Complete when the view has no limit or returned fewer rows than the limit, and Partial
        /// when it filled the limit. With MaxRecords at 100, 40 rows give Complete and 100 rows
        /// give Partial.
        /// </summary>
        protected void UpdateState(int pages, int current)
        {
            // determine if wer are doing a paged load

            if (pages != 0)
            {
                // store the status

                m_state = ListLoadState.Page;

                // store the number of pages if the information is contained in the stream

                if (pages > 0)
                    m_pages = pages;

                // store the named page if possible

                m_currentPage = current;
            }
            else
            {
                // determine if the result list is complete

                if (View.MaxRecords <= 0 || List.Count < View.MaxRecords)
                {
                    // store the status

                    m_state = ListLoadState.Complete;
                    m_pages = 0;
                    m_currentPage = 0;
                }
                else
                {
                    // store the status

                    m_state = ListLoadState.Partial;
                    m_pages = 0;
                    m_currentPage = 0;
                }
            }
        }

        #endregion
	}
	/// <summary>
	/// Container for business records.
	/// </summary>
	public abstract class boListCore<TItem, TRecord> : boBaseList, IEnumerable<TItem>
		where TItem : borBaseRO<TRecord>
		where TRecord : dorObject
	{
		/// <summary>
		/// Backing store for List and for data binding; ResetItem and Remove on it raise
		/// ListChanged for bound controls.
		/// </summary>
		protected readonly BindingList<TItem> _list;

		#region Referrals

		public boListCore(IBusinessContext ctx) : base(ctx)
		{
			this._list = new BindingList<TItem>();
		}

		#endregion
		#region Invariants

		public override IBindingList List
		{
			get { return this._list; }
		}

		#endregion
		#region Enumerators

		public IEnumerator<TItem> GetEnumerator()
		{
			return _list.GetEnumerator();
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
		#region Indexers

		/// <summary>
		/// Linear scans that return the first match or -1. String keys are compared with ordinal,
		/// case-sensitive equality.
		/// </summary>
		public int FindIndex(int ID)
		{
			int i;

			for (i = 0; i < _list.Count; i++)
				if (_list[i].ID == ID)
					return i;

			return -1;
		}
		public int FindIndex(string KEY)
		{
			int i;

			for (i = 0; i < _list.Count; i++)
				if (_list[i].KEY == KEY)
					return i;

			return -1;
		}
		public int FindIndex(TItem item)
		{
			return _list.IndexOf(item);
		}
		/// <summary>
		/// An index out of range gives null rather than throwing, so callers must check for null.
		/// </summary>
		public TItem this[int index]
		{
			get
			{
				if (index < 0)
					return null;
				if (index >= _list.Count)
					return null;

				return _list[index];
			}
		}

		#endregion
    }
	/// <summary>
	/// Container for business records.
	/// </summary>
	public abstract class boListBase<TItem, TRecord, TAction> : boListCore<TItem, TRecord>
		where TItem : borBaseRO<TRecord>
		where TRecord : dorObject
		where TAction : aoBase
	{
		#region Referrals

		public boListBase(IBusinessContext ctx) : base(ctx)
		{
		}

		#endregion
		#region Helpers

		/// <summary>
		/// The integer ID is encoded into the key argument. boListView passes 0, a record ID or a
		/// negated page number here.
		/// </summary>
		protected dolRecord<TRecord> GetList(object query, object rec, int ID, string param)
		{
			return (dolRecord<TRecord>)this.Context.Proxy.Select(this.Context, typeof(TAction), query, rec, ParamEncoder.EncodeKey(ID), param);
		}
		protected TRecord GetRecord(string key, string param)
		{
			return (TRecord)this.Context.Proxy.Get(this.Context, typeof(TAction), key, param);
		}
		/// <summary>
		/// ListChanged runs after every post, deletes included, but only when the post returns
		/// without throwing.
		/// </summary>
		protected TRecord PostRecord(TRecord dor, string action)
		{
			object dor_post = this.Context.Proxy.Post(this.Context, typeof(TAction), dor, action, null);

			ListChanged();

			return (TRecord)dor_post;
		}
		protected virtual void ListChanged()
		{
		}

		#endregion
	}
	/// <summary>
	/// Container for view-only business entities
	/// </summary>
	public abstract class boListView<TItem, TRecord, TAction> : boListBase<TItem, TRecord, TAction>
		where TItem : borBaseRO<TRecord>
		where TRecord : dorObject
		where TAction : aoBase
	{
		protected readonly borBaseRO<TRecord>.ProxyRO _proxy;

		#region Abstracts

		/// <summary>
		/// Turns each data record from a select into a list item. It is called once per row on Load
		/// and for a single row on Resync.
		/// </summary>
		protected abstract TItem CreateRec(TRecord dor);

		#endregion
		#region Construction

		public boListView(IBusinessContext ctx) : base(ctx)
		{
			_proxy = new borBaseRO<TRecord>.ProxyRO();
		}

		#endregion
		#region Modifiers

		/// <summary>
		/// An empty key or a null result leaves the current list untouched. Any other result
		/// replaces the items, and a result with no rows empties the list.
		/// </summary>
		public override bool Load(string key)
		{
			if (String.IsNullOrEmpty(key))
				return false;

			dolRecord<TRecord> dol = SelectRec(0, key);

			if (dol == null) 
				return false;

			_list.Clear();

            if (dol.List != null)
            {
                for (int i = 0; i < dol.List.Length; i++)
                    _list.Add(CreateRec(dol.List[i]));
            }

            UpdateState(dol.Pages, dol.CurrentPage);

			return true;
		}
		/// <summary>
		/// The page number is passed negated as the ID, so page 3 is selected as ID -3, apart from
		/// the positive record IDs that Resync sends.
		/// </summary>
		public override void Load(int page)
		{
			dolRecord<TRecord> dol = SelectRec(-page, null);

			if (dol == null)
				return;

			_list.Clear();

            if (dol.List != null)
            {
                for (int i = 0; i < dol.List.Length; i++)
                    _list.Add(CreateRec(dol.List[i]));
            }

            UpdateState(dol.Pages, dol.CurrentPage);
		}
		/// <summary>
		/// ID 0 is never resynced. A record already in the list is refreshed in place; otherwise
		/// the first returned row is appended at the end without sorting.
		/// </summary>
		public override bool Resync(int key)
		{
			if (key == 0)
				return false;

			int idx = FindIndex(key);
			if (idx >= 0)
				return Resync(_list[idx]);

			// create the record DOL, copy the record

			dolRecord<TRecord> dol = SelectRec(key, null);
			if (dol != null && dol.List != null && dol.List.Length > 0)
			{
				// don't sort after resync

				_list.Add(CreateRec(dol.List[0]));
				return true;
			}

			return false;
		}
		/// <summary>
		/// The record is reloaded even when it is not in the list, but ResetItem fires only for a
		/// listed one. When the select returns no row, the record is taken out of the list and
		/// false is returned.
		/// </summary>
		public bool Resync(TItem bor)
		{
			// validate arguments

			if (bor == null)
				throw new ArgumentNullException("bor");

			// locate the instance in the list

			int idx = FindIndex(bor);

			// create the record DOL, copy the record

			dolRecord<TRecord> dol = SelectRec(bor.ID, null);

			if (dol != null && dol.List != null && dol.List.Length > 0)
			{
				_proxy.Load(bor, dol.List[0]);

				if (idx >= 0)
					_list.ResetItem(idx);

				return true;
			}
			else
			{
				// remove if exists

				if (idx >= 0) _list.Remove(bor);

				return false;
			}
		}
		/// <summary>
		/// With key set to true, ID is a record ID looked up by FindIndex; with key set to false,
		/// it is a list position. Unknown IDs and positions out of range do nothing.
		/// </summary>
		public void Delete(int ID, bool key)
		{
			int index = key ? FindIndex(ID) : ID;

			if (index < 0 || index >= _list.Count)
				return;

			Delete(_list[index]);
		}
		/// <summary>
		/// Only valid records are deleted through the action, and an invalid one is only dropped
		/// from the list. In both cases the item is removed from the list, after any post has
		/// returned.
		/// </summary>
		public void Delete(TItem bor)
		{
			if (bor == null)
				throw new ArgumentNullException("bor");
			if (bor.RecordIsValid)
			{
				_proxy.BeforeDelete(bor);
				DeleteRec(bor);
				_proxy.Delete(bor);
			}

			_list.Remove(bor);
		}

		#endregion
		#region Helpers

		/// <summary>
		/// Every select uses the view's current query, so filters set on View apply to loads and
		/// resyncs alike.
		/// </summary>
		protected virtual dolRecord<TRecord> SelectRec(int ID, string param)
		{
			return GetList(this.View.Query, null, ID, param);
		}
		protected virtual void DeleteRec(TItem bor)
		{
			// The DELETE command travels as the action argument, and the post also triggers
			// ListChanged.
			PostRecord(_proxy.Get(bor), ActionCommand.DELETE);
		}

		#endregion
	}
}
