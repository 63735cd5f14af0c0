using System;
using System.Collections.Generic;
using System.ComponentModel;
using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO {
	/// <summary>
	/// 業務對象單層集合類別
	/// </summary>
	/// <typeparam name="T0">單體業務對象類別</typeparam>
	/// <typeparam name="TRecord">DOR類別</typeparam>
	/// <typeparam name="TAction">BRW類別</typeparam>
	public abstract class boListEdit<T0, TRecord, TAction> : boListBase<T0, TRecord, TAction>
		where T0 : borBase<TRecord>
		where TRecord : dorObject
		where TAction : aoBase {
		/// <summary>
		/// 紀錄修改成功時發生的事件
		/// </summary>
		public event Action<Dictionary<string, object>, DataRecState> onUpdateRecordCompleted;
		/// <summary>
		/// 業務對象代理人
		/// </summary>
		protected readonly borBase<TRecord>.Proxy _proxy;

		/// <summary>
		/// 建構元
		/// </summary>
		/// <param name="ctx">業務對象擁有者</param>
		public boListEdit(IBusinessContext ctx) : base(ctx) {
			this._proxy = new borBase<TRecord>.Proxy();
			// Setting NewObject in AddingNew lets BindingList.AddNew, as used by bound grids,
			// create records through CreateRec(null) instead of needing a parameterless
			// constructor on T0.
			this._list.AddingNew += this.OnAddingNew;
		}
		private void OnAddingNew(object sender, AddingNewEventArgs e) {
			e.NewObject = this.CreateRec(null);
		}
		/// <summary>
		/// 建立業務對象並設定來自dor的內容
		/// </summary>
		/// <param name="dor">DOR</param>
		/// <returns>業務對象</returns>
		protected abstract T0 CreateRec(TRecord dor);
		/// <summary>
		/// 撈取資料
		/// </summary>
		/// <param name="page">頁碼</param>
		public override void Load(int page) {
			// The list is emptied before the query, so if SelectRec throws the list stays empty
			// rather than keeping the previous page.
			this._list.Clear();
			// The page is negated, as in boListView, so it does not read as a record id.
			dolRecord<TRecord> value = this.SelectRec(-page, null);
			if (value != null && value.List != null)
				for (int i = 0; i < value.List.Length; i++)
					this._list.Add(this.CreateRec(value.List[i]));
			if (value != null)
				this.UpdateState(value.Pages, value.CurrentPage);
		}
		/// <summary>
		/// 重新撈取特定紀錄
		/// </summary>
		/// <param name="key">紀錄編號</param>
		public override bool Resync(int key) {
			// A key of 0 never refers to a record and always returns false without a query.
			if (key == 0) return false;
			int n = this.FindIndex(key);
			// A record already in the list is refreshed in place. Otherwise it is fetched and
			// appended, and only the first returned record is added.
			if (n >= 0) return this.Resync(this._list[n]);
			dolRecord<TRecord> value = this.SelectRec(key, null);
			if (value != null && value.List != null && value.List.Length > 0) {
				this._list.Add(this.CreateRec(value.List[0]));
				return true;
			}
			return false;
		}
		/// <summary>
		/// 以業務對象來更新自己
		/// </summary>
		/// <param name="bor">業務對象</param>
		/// <returns>是否找到該筆紀錄</returns>
		public bool Resync(T0 bor) {
			if (bor == null) throw new ArgumentNullException("bor");
			// The index is taken before the reload because _proxy.Load fills bor in place.
			// ResetItem then lets bound controls show the new values at the same position.
			int n = this.FindIndex(bor);
			dolRecord<TRecord> value = this.SelectRec(bor.ID, null);
			if (value != null && value.List != null && value.List.Length > 0) {
				this._proxy.Load(bor, value.List[0]);
				if (n >= 0) this._list.ResetItem(n);
				return true;
			}
			// A record the backend no longer returns is dropped from the list, and false is
			// returned.
			if (n >= 0) this._list.Remove(bor);
			return false;
		}
		/// <summary>
		/// 更新紀錄(當紀錄已刪除則不處理)
		/// </summary>
		/// <param name="ID">紀錄編號</param>
		public void Update(int ID, bool key) {
			// With key true, ID is a record key looked up in the list. With key false, it is a
			// list position. A key that is not found or a position out of range is ignored
			// silently.
			int n = key ? this.FindIndex(ID) : ID;
			if (n < 0 || n >= this._list.Count) return;
			this.Update(this._list[n]);
		}
		/// <summary>
		/// 更新紀錄(當紀錄已刪除則不處理)
		/// </summary>
		/// <param name="bor">業務對象</param>
		public void Update(T0 bor) {
			if (bor == null) throw new ArgumentNullException("bor");
			this._proxy.BeforeUpdate(bor);
			// The state is captured before saving because UpdateRec reloads bor from the backend
			// reply. The event therefore reports the state the record had when the save began.
			DataRecState state = bor.RecordState;
			this.UpdateRec(bor);
			// Copying the delegate to a local keeps it from becoming null if the last handler
			// unsubscribes between the check and the call.
			Action<Dictionary<string, object>, DataRecState> action = this.onUpdateRecordCompleted;
			if (action != null) action(bor.ToFieldNameAndValueDictionary<T0, TRecord>(), state);
		}
		/// <summary>
		/// 刪除紀錄
		/// </summary>
		/// <param name="ID">紀錄編號</param>
		public void Delete(int ID, bool key) {
			int n = key ? this.FindIndex(ID) : ID;
			if (n < 0 || n >= this._list.Count) return;
			this.Delete(this._list[n]);
		}
		/// <summary>
		/// 刪除紀錄
		/// </summary>
		/// <param name="bor">業務對象</param>
		public void Delete(T0 bor) {
			if (bor == null) throw new ArgumentNullException("bor");
			// When RecordIsValid is false nothing is posted and the item is only taken out of the
			// list. If DeleteRec throws, bor stays in the list.
			if (bor.RecordIsValid) {
				this._proxy.BeforeDelete(bor);
				this.DeleteRec(bor);
				this._proxy.Delete(bor);
			}
			this._list.Remove(bor);
		}
		/// <summary>
		/// 處理撈取紀錄項目
		/// </summary>
		/// <param name="ID">紀錄編號</param>
		/// <param name="param">額外的查詢參數</param>
		/// <returns>DOR陣列</returns>
		protected virtual dolRecord<TRecord> SelectRec(int ID, string param) {
			return this.GetList(this.View.Query, null, ID, param);
		}
		/// <summary>
		/// 將業務對象更新到資料庫
		/// </summary>
		/// <param name="bor">業務對象</param>
		protected virtual void UpdateRec(T0 bor) {
			// The backend reply is loaded back into bor, so values set by the backend replace the
			// local ones.
			this._proxy.Load(bor, this.PostRecord(this._proxy.Pack(bor), null));
		}
		/// <summary>
		/// 從資料庫中刪除該業務對象
		/// </summary>
		/// <param name="bor">業務對象</param>
		protected virtual void DeleteRec(T0 bor) {
			this.PostRecord(this._proxy.Get(bor), ActionCommand.DELETE);
		}
	}
}
