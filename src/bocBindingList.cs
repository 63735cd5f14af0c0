/*
 * Keeps a BindingList of business objects alongside a dictionary from record ID to object, and the
 * dictionary can hold more than the visible list. Inserts write to the dictionary, while removal
 * drops only objects with negative IDs, so other objects stay reachable through Get, GetChanges
 * and AcceptChanges after leaving the list. The internal Load methods fill the dictionary and then
 * rebuild the visible list from it with a filter and sort. Added and changed items are forwarded
 * as RecordChanged events unless notification is suppressed.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO {
	/// <summary>
	/// 業務對象集合
	/// </summary>
	/// <typeparam name="T0">單體業務對象類別</typeparam>
	/// <typeparam name="TRecord">DOR類別</typeparam>
	public class bocBindingList<T0, TRecord> : System.ComponentModel.BindingList<T0>
		where T0 : borBase<TRecord>
		where TRecord : dorObject {
		/// <summary>
		/// 紀錄哈希表（以ID為key）
		/// </summary>
		protected readonly Dictionary<int, T0> _hash;
		/// <summary>
		/// 0 means notify. 1 (SuppressNotification) drops list events but still records inserts in
		/// _hash. 2 (Load of the list) also skips _hash writes, because the items come from _hash.
		/// </summary>
		private int _suppress;
		private RecordChangedEventHandler _recordChanged;
		/// <summary>
		/// 資料庫紀錄改變時要觸發的事件
		/// </summary>
		public event RecordChangedEventHandler RecordChanged {
			add { this._recordChanged += value; }
			remove { this._recordChanged -= value; }
		}
		/// <summary>
		/// 建構元
		/// </summary>
		public bocBindingList() {
			this._hash = new Dictionary<int, T0>();
			this._suppress = 0;
		}
		/// <summary>
		/// Hands out the dictionary itself to code in the same assembly.
		/// </summary>
		internal Dictionary<int, T0> ItemMap {
			get { return this._hash; }
		}
		/// <summary>
		/// 清除所有項目
		/// </summary>
		protected override void ClearItems() {
			this._hash.Clear();
			base.ClearItems();
		}
		/// <summary>
		/// 插入項目
		/// </summary>
		/// <param name="index">位置</param>
		/// <param name="bor">項目</param>
		protected override void InsertItem(int index, T0 bor) {
			if (bor == null) throw new ArgumentNullException("bor");
			// The base insert raises ItemAdded before the dictionary entry is written, so a
			// handler of that event may not yet find the new object through Get.
			base.InsertItem(index, bor);
			if (this._suppress < 2)
				this.OnInsertItem(bor);
		}
		/// <summary>
		/// 移除項目
		/// </summary>
		/// <param name="index">位置</param>
		protected override void RemoveItem(int index) {
			// Only an in-range index reaches OnRemoveItem; the base call still throws for a bad
			// index.
			if (index >= 0 && index < this.Count)
				this.OnRemoveItem(this.Items[index]);
			base.RemoveItem(index);
		}
		/// <summary>
		/// 設定項目
		/// </summary>
		/// <param name="index">位置</param>
		/// <param name="bor">項目</param>
		protected override void SetItem(int index, T0 bor) {
			if (bor == null) throw new ArgumentNullException("bor");
			if (index >= 0 && index < this.Count)
				this.OnRemoveItem(this.Items[index]);
			base.SetItem(index, bor);
			// SetItem writes the new object to the dictionary even while _suppress is 2.
			this.OnInsertItem(bor);
		}
		/// <summary>
		/// 插入項目後被自動呼叫的事件
		/// </summary>
		protected void OnInsertItem(T0 bor) {
			// The indexer overwrites, so a second object with the same ID replaces the first in
			// the dictionary while both can stay in the list.
			this._hash[bor.ID] = bor;
		}
		/// <summary>
		/// 移除項目後被自動呼叫的事件（只移除尚未存檔的紀錄）
		/// </summary>
		protected void OnRemoveItem(T0 bor) {
			// Objects with an ID of zero or above stay in the dictionary, so GetChanges and
			// AcceptChanges still see them after removal from the list.
			if (bor.ID >= 0) return;
			this._hash.Remove(bor.ID);
		}
		/// <summary>
		/// 清除指定的項目
		/// </summary>
		public void ClearItem(int index) {
			if (index < 0) return;
			if (index < this.Count) {
				// Unlike RemoveItem, the entry is dropped whatever the ID, and base.RemoveItem
				// skips the override above; an index past the end is ignored.
				this._hash.Remove(this.Items[index].ID);
				base.RemoveItem(index);
			}
		}
		/// <summary>
		/// 以編號來撈取資料（找到雖然是Deleted狀態但不被移除，如想把此筆ID再次加進入可取用其回傳值來設定狀態）
		/// </summary>
		/// <param name="ID">編號</param>
		/// <returns>找到時回傳該筆紀錄，找不到時會回傳null</returns>
		public virtual T0 Get(int ID) {
			T0 bor;
			this._hash.TryGetValue(ID, out bor);
			if (bor == null) return bor;
			if (bor.RecordState == DataRecState.Deleted)
				bor = null;
			return bor;
		}
		/// <summary>
		/// 取得所有子筆內容（已排序）
		/// </summary>
		/// <returns>所有子筆內容</returns>
		public List<T0> GetItems() {
			List<T0> rows = new List<T0>();
			// Includes deleted objects and objects not in the visible list.
			rows.AddRange(this._hash.Values);
			rows.Sort(_Comparison);
			return rows;
		}
		/// <summary>
		/// 是否有任何子筆內容曾被修改過
		/// </summary>
		/// <returns>是否被修改過</returns>
		public bool HasChanges() {
			foreach (T0 bor in this._hash.Values)
				if (bor.HasChanges()) return true;
			return false;
		}
		/// <summary>
		/// 取得曾被修改過的子筆內容（已排序）
		/// </summary>
		/// <returns>被修改過的子筆內容</returns>
		public List<T0> GetChanges() {
			List<T0> rows = new List<T0>();
			foreach (T0 bor in this._hash.Values)
				if (bor.HasChanges()) rows.Add(bor);
			rows.Sort(_Comparison);
			return rows;
		}
		/// <summary>
		/// 接受所有子筆內容的修改
		/// </summary>
		public void AcceptChanges() {
			List<T0> rows = new List<T0>();
			foreach (T0 bor in this._hash.Values) {
				if (!bor.HasChanges()) continue;
				// The state is read before AcceptChanges runs; deleted objects are removed after
				// the loop because a Dictionary cannot change while being enumerated.
				if (bor.RecordState == DataRecState.Deleted)
					rows.Add(bor);
				bor.AcceptChanges();
			}
			foreach (T0 bor in rows)
				this._hash.Remove(bor.ID);
		}
		/// <summary>
		/// 依照指定的條件對所有子筆內容進行排序
		/// </summary>
		/// <param name="sort">排序比較器</param>
		public void Sort(Comparison<T0> sort) {
			// If Items is not a List<T0>, _Sort does nothing, but Reset is still raised.
			_Sort(this.Items as List<T0>, sort);
			this.OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
		}
		private static void _Sort(List<T0> rows, Comparison<T0> sort) {
			if (rows == null) return;
			if (sort == null) {
				// Without a comparer, a T0 implementing IComparable<T0> uses its own ordering;
				// otherwise _Comparison is used.
				if (typeof(IComparable<T0>).IsAssignableFrom(typeof(T0)))
					rows.Sort();
				else rows.Sort(_Comparison);
			} else {
				rows.Sort(sort);
			}
		}
		/// <summary>
		/// 尋找第一筆符合條件的項目
		/// </summary>
		/// <param name="find">搜尋條件判斷器</param>
		/// <returns>符合條件的項目</returns>
		public T0 Find(Predicate<T0> find) {
			// Searches in dictionary enumeration order, not list order, and includes objects
			// outside the visible list.
			foreach (T0 bor in this._hash.Values) {
				if (bor.RecordState == DataRecState.Deleted) continue;
				if (find != null && !find(bor)) continue;
				return bor;
			}
			return null;
		}
		/// <summary>
		/// 依搜尋條件判斷器及排序比較器挑選出複數項目
		/// </summary>
		/// <param name="find">搜尋條件判斷器</param>
		/// <param name="sort">排序比較器</param>
		/// <returns>符合條件的項目</returns>
		public T0[] Select(Predicate<T0> find, Comparison<T0> sort) {
			List<T0> rows = new List<T0>();
			foreach (T0 bor in this._hash.Values) {
				if (bor.RecordState == DataRecState.Deleted) continue;
				if (find != null && !find(bor)) continue;
				rows.Add(bor);
			}
			_Sort(rows, sort);
			return rows.ToArray();
		}
        internal void Load(T0 bor, bool addToList) {
            if (bor == null) throw new ArgumentNullException("bor");
            if (addToList) {
                // base.Add still runs InsertItem, so the object also enters the dictionary unless
                // _suppress is 2; with addToList false only the dictionary gets it and no event is
                // raised.
                base.Add(bor);
                return;
            }
            this._hash[bor.ID] = bor;
        }
		internal void Load(Predicate<T0> find, Comparison<T0> sort) {
			try {
				_suppress = 2;
				// base.ClearItems skips the ClearItems override, so the dictionary survives while
				// the visible list is emptied.
				base.ClearItems();
				foreach (T0 bor in this._hash.Values) {
					if (bor.RecordState == DataRecState.Deleted) continue;
					if (find != null && !find(bor)) continue;
					base.Add(bor);
				}
			} finally {
				// The finally restores notification even if a predicate throws, and sets 0 even if
				// SuppressNotification was in force; the Sort below raises one Reset for the
				// rebuilt list.
				_suppress = 0;
			}
			this.Sort(sort);
		}
		/// <summary>
		/// 暫時隱藏列表修改通知
		/// </summary>
		public void SuppressNotification() {
			this._suppress = 1;
		}
		/// <summary>
		/// 恢復列表修改通知
		/// </summary>
		public void ResumeNotification() {
			this._suppress = 0;
			// Reset makes bound controls reread the whole list; suppression does not nest, since
			// one call returns to 0.
			this.OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
		}
		/// <summary>
		/// 當資料列表改變時觸發的事件
		/// </summary>
		protected override void OnListChanged(ListChangedEventArgs e) {
			// Any nonzero level drops both ListChanged and RecordChanged.
			if (this._suppress != 0) return;
			base.OnListChanged(e);
			T0 bor = null;
			// Only ItemAdded and ItemChanged become RecordChanged events; removals, moves and
			// resets are not forwarded.
			switch (e.ListChangedType) {
				case ListChangedType.ItemAdded:
					if (e.NewIndex >= 0 && e.NewIndex < this.Count)
						bor = this.Items[e.NewIndex];
					if (bor == null) break;
					this.NotifyChange(RecordChangedType.RecordAdded, bor.RecordName, bor.ID, null);
					break;
				case ListChangedType.ItemChanged:
					if (e.NewIndex >= 0 && e.NewIndex < this.Count)
						bor = this.Items[e.NewIndex];
					if (bor == null) break;
					this.NotifyChange(RecordChangedType.RecordChanged, bor.RecordName, bor.ID,
						e.PropertyDescriptor == null ? null : e.PropertyDescriptor.Name);
					break;
			}
		}
		/// <summary>
		/// 觸發RecordChanged事件的方法
		/// </summary>
		/// <param name="changeType">檔案改變的方式</param>
		/// <param name="tableName">檔案名稱</param>
		/// <param name="id">ID編號</param>
		/// <param name="fieldName">欄位名稱</param>
		protected virtual void NotifyChange(RecordChangedType changeType, string tableName, int id, string fieldName) {
			if (this._recordChanged == null) return;
			this._recordChanged(this, new RecordChangedEventArgs(changeType, tableName, id, fieldName));
		}
		/// <summary>
		/// Orders nulls first, then deleted objects by ascending ID, then IDs of zero or above
		/// ascending, then negative IDs; deleted 9 and 5 with live 7, 2, -3, -1 sort to 5, 9, 2, 7,
		/// -1, -3.
		/// </summary>
		private static int _Comparison(T0 a, T0 b) {
			if (a == null) return b == null ? 0 : -1;
			if (b == null) return 1;
			if (a.RecordState == DataRecState.Deleted) {
				if (b.RecordState != a.RecordState) return -1;
				return a.ID.CompareTo(b.ID);
			}
			if (b.RecordState == DataRecState.Deleted) return 1;
			if (a.ID < 0) {
				if (b.ID >= 0) return 1;
				// Negating the comparison puts -1 before -3.
				return -a.ID.CompareTo(b.ID);
			}
			if (b.ID < 0) return -1;
			return a.ID.CompareTo(b.ID);
		}
	}
}
