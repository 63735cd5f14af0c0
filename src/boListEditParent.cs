/*
 * Keeps a bindable list of parent business objects, each holding child objects, and moves both
 * levels to and from the context's proxy. Load and Resync read one result with parent records in
 * List and child records in List2, build parents through CreateRec and attach children through
 * AddChildRec. Parent changes go through Update, Delete and Resync. Child changes arrive through
 * ChildReqHandler, which reuses the same select and post calls with the parameter "1" and fills
 * children through the second proxy. Every post, parent or child, is followed by the ListChanged
 * hook.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO {
    /// <summary>
    /// 業務對象兩層集合類別
    /// </summary>
    /// <typeparam name="T0">單體LIST類別</typeparam>
    /// <typeparam name="T1">DOR類別</typeparam>
    /// <typeparam name="T2">單體LST類別</typeparam>
    /// <typeparam name="TChildRecord">DOR類別</typeparam>
    /// <typeparam name="TAction">BRW類別</typeparam>
    public abstract class boListEditParent<T0, T1, T2, TChildRecord, TAction> : boListCore<T0, T1>
        where T0 : borBase<T1>
        where T1 : dorObject
        where T2 : borBase<TChildRecord>
        where TChildRecord : dorObject
        where TAction : aoBase{
        /// <summary>
        /// 業務對象代理人
        /// </summary>
        protected readonly borBase<T1>.Proxy _proxy;
        /// <summary>
        /// 業務對象代理人
        /// </summary>
        protected readonly borBase<TChildRecord>.Proxy _proxy2;

		/// <summary>
		/// 建構元
		/// </summary>
		/// <param name="ctx">業務對象擁有者</param>
		public boListEditParent(IBusinessContext ctx) : base(ctx) {
			// _proxy handles parent records of type T1; _proxy2 below handles child records of
			// type TChildRecord.
			this._proxy = new borBase<T1>.Proxy();
			this._proxy2 = new borBase<TChildRecord>.Proxy();
			// With this handler, BindingList.AddNew yields a blank parent from the subclass
			// factory, called with a null record.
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
		protected abstract T0 CreateRec(T1 dor);
        /// <summary>
        /// 重設子項目
        /// </summary>
        /// <param name="bor">業務對象</param>
        protected abstract void ResetChildren(T0 bor);
        /// <summary>
        /// 加入套結紀錄
        /// </summary>
        /// <param name="bor">業務對象</param>
        /// <param name="dor">DOR</param>
        /// <returns>子項目</returns>
        protected abstract T2 AddChildRec(T0 bor, TChildRecord dor);
        /// <summary>
        /// 取得父階鍵值
        /// </summary>
        /// <param name="dor">DOR</param>
        /// <returns>父階鍵值</returns>
        protected abstract int GetParentKey(TChildRecord dor);
        /// <summary>
        /// 撈取資料
        /// </summary>
        /// <param name="page">頁碼</param>
        public override void Load(int page) {
            Dictionary<int, T0> hash;
            dolRecord<T1, TChildRecord> dol;
            T0 par;
            TChildRecord son;
            int index, status;

            this._list.Clear();
            hash = new Dictionary<int, T0>();
            // Zero is passed instead of a record number, unlike Resync, which passes the parent's
            // ID.
            dol = this.SelectRec(0, null);
            par = null;
            if (dol != null && dol.List != null) {
                for (index = 0; index < dol.List.Length; ++index) {
                    par = this.CreateRec(dol.List[index]);
                    // Dictionary.Add throws ArgumentException if two parent records share an ID.
                    hash.Add(par.ID, par);
                    this._list.Add(par);
                }
                if (dol.List2 != null) {
                    for (index = 0; index < dol.List2.Length; ++index) {
                        son = dol.List2[index];
                        status = this.GetParentKey(son);
                        // par is reused while consecutive children carry the same parent key, so
                        // the dictionary is consulted only when the key changes; keys 4, 4, 7 need
                        // at most two lookups.
                        if (par == null || par.ID != status) {
                            if (hash.ContainsKey(status))
                                par = hash[status];
                            else par = null;
                        }
                        // A child whose key matches no loaded parent is skipped, and par stays
                        // null until a later key is found.
                        if (par != null) this.AddChildRec(par, son);
                    }
                }
            }
        }
        /// <summary>
        /// 以業務對象來更新自己
        /// </summary>
        /// <param name="bor">業務對象</param>
        /// <returns>是否找到該筆紀錄</returns>
        public bool Resync(T0 bor) {
            dolRecord<T1, TChildRecord> value;
            int index, re;
            if (bor == null) throw new ArgumentNullException("bor");
            // The position is taken before the query so the row can be refreshed or removed
            // afterward.
            re = this._list.IndexOf(bor);
            value = this.SelectRec(bor.ID, null);
            if (value != null && value.List != null && value.List.Length > 0) {
                // ResetChildren runs before AddChildRec re-adds the children from List2, giving
                // the subclass a chance to discard the old ones first.
                this.ResetChildren(bor);
                this._proxy.Load(bor, value.List[0]);
                if (value.List2 != null) {
                    for (index = 0; index < value.List2.Length; ++index)
                        this.AddChildRec(bor, value.List2[index]);
                }
                // ResetItem raises ItemChanged so bound controls redraw the parent; an object
                // outside the list is still refreshed but raises nothing.
                if (re >= 0) this._list.ResetItem(re);
                return true;
            } else {
                // When the query finds no parent with that ID, the object leaves the list and
                // false is returned.
                if (re >= 0) this._list.Remove(bor);
                return false;
            }
        }
        /// <summary>
        /// 更新紀錄(當紀錄已刪除則不處理)
        /// </summary>
        /// <param name="bor">業務對象</param>
        public void Update(T0 bor) {
            if (bor == null) throw new ArgumentNullException("bor");
            this._proxy.BeforeUpdate(bor);
            this.UpdateRec(bor);
        }
        /// <summary>
        /// 刪除紀錄
        /// </summary>
        /// <param name="bor">業務對象</param>
        public void Delete(T0 bor) {
            if (bor == null) throw new ArgumentNullException("bor");
            // An invalid record skips the proxy and the post but is still removed from the list
            // below.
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
        protected virtual dolRecord<T1, TChildRecord> SelectRec(int ID, string param) {
			// The cast throws InvalidCastException if the proxy answers with anything other than a
			// two-list dolRecord.
			return (dolRecord<T1, TChildRecord>)this.GetList(null, ID, param);
		}
		/// <summary>
		/// 將業務對象更新到資料庫
		/// </summary>
		/// <param name="bor">業務對象</param>
		protected virtual void UpdateRec(T0 bor) {
			// A null action posts the packed record as a save; the reply is loaded back so bor
			// holds what the post returned.
			this._proxy.Load(bor, (T1)this.PostRecord(this._proxy.Pack(bor), null, null));
		}
		/// <summary>
		/// 從資料庫中刪除該業務對象
		/// </summary>
		/// <param name="bor">業務對象</param>
		protected virtual void DeleteRec(T0 bor) {
			this.PostRecord(this._proxy.Get(bor), ActionCommand.DELETE, null);
		}
        /// <summary>
        /// 子階行動回應
        /// </summary>
        /// <param name="bor">業務對象</param>
        /// <param name="action">行動名稱</param>
        /// <returns>處理結果</returns>
        protected bool ChildReqHandler(T2 bor, int action) {
            if (bor == null) throw new ArgumentNullException("bor");
            // Codes 0, 1 and 2 are the ones boListEditChild passes from Resync, Update and Delete.
            switch (action) {
                case 0: return this.ResyncChild(bor);
                case 1: return this.UpdateChild(bor);
                case 2: return this.DeleteChild(bor);
            }
            // Any other code does nothing and reports false.
            return false;
        }
		private bool ResyncChild(T2 bor) {
            dolRecord<T1, TChildRecord> dol;
            // Child queries and posts all carry "1", and the child is read from List2, not List.
            dol = this.SelectRec(bor.ID, "1");
            // False makes boListEditChild.Resync remove the child from its list.
            if (dol == null || dol.List2 == null || dol.List2.Length == 0) return false;
            this._proxy2.Load(bor, dol.List2[0]);
            return true;
        }
        private bool DeleteChild(T2 bor) {
            // An invalid child needs no post; boListEditChild.Delete removes the item whatever is
            // returned.
            if (!bor.RecordIsValid) return true;
            this._proxy2.BeforeDelete(bor);
            this.DeleteChildRec(bor);
            this._proxy2.Delete(bor);
            return true;
        }
        private bool UpdateChild(T2 bor) {
            this._proxy2.BeforeUpdate(bor);
            this.UpdateChildRec(bor);
            return true;
        }
        /// <summary>
        /// 將子項目更新到資料庫
        /// </summary>
        /// <param name="bor">業務對象</param>
        protected virtual void UpdateChildRec(T2 bor) {
            // Same save path as UpdateRec, through _proxy2 with "1", and the reply is cast to the
            // child record type.
            this._proxy2.Load(bor, (TChildRecord)this.PostRecord(this._proxy2.Pack(bor), null, "1"));
        }
        /// <summary>
        /// 從資料庫中刪除子項目
        /// </summary>
        /// <param name="bor">業務對象</param>
        protected virtual void DeleteChildRec(T2 bor) {
            this.PostRecord(this._proxy2.Get(bor), ActionCommand.DELETE, "1");
        }
        /// <summary>
        /// 取得紀錄
        /// </summary>
        /// <param name="rec">DOR或是DOR陣列(為null時表示取全部)</param>
        /// <param name="ID">紀錄編號(大於零)</param>
        /// <param name="param">參數</param>
        /// <returns>DOR或是DOR陣列</returns>
        protected object GetList(object rec, int ID, string param) {
			// The ID is encoded with ParamEncoder.EncodeKey; TAction and the view's query go with
			// every select.
			return this.Context.Proxy.Select(this.Context, typeof(TAction), this.View.Query, rec, ParamEncoder.EncodeKey(ID), param);
		}
		/// <summary>
		/// 更新或刪除紀錄
		/// </summary>
		/// <param name="rec">DOR或是DOR陣列</param>
		/// <param name="action">動作名稱(為null時表示formset)</param>
		/// <param name="param">參數</param>
		/// <returns>DOR或是DOR陣列</returns>
		protected object PostRecord(object rec, string action, string param) {
			object value = this.Context.Proxy.Post(this.Context, typeof(TAction), rec, action, param);
			// ListChanged runs only after Post returns; if Post throws, it is skipped.
			this.ListChanged();
			return value;
		}
		/// <summary>
		/// 資料列表改變時觸發的方法
		/// </summary>
		protected virtual void ListChanged() {
		}
	}
}
