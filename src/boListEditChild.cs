using System;
using System.Collections.Generic;
using System.ComponentModel;
using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO {
	/// <summary>
	/// 業務對象套結集合類別
	/// </summary>
	/// <typeparam name="T0">單體套結類別</typeparam>
	/// <typeparam name="TRecord">DOR類別</typeparam>
	public abstract class boListEditChild<T0, TRecord> : BindingList<T0>
		where T0 : borBase<TRecord>
		where TRecord : dorObject {
		/// <summary>
		/// 操作資料代理人
		/// </summary>
		protected ListRecordParentProxy<T0> _proxy;
		/// <summary>
		/// 建構元
		/// </summary>
		/// <param name="proxy">操作資料代理人</param>
		public boListEditChild(ListRecordParentProxy<T0> proxy) {
			if (proxy == null) throw new ArgumentNullException("proxy");
			this._proxy = proxy;
			// Setting NewObject in AddingNew makes BindingList.AddNew create children through
			// CreateRec(null).
			this.AddingNew += this.OnAddingNew;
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
		/// 以業務對象來更新自己
		/// </summary>
		/// <param name="bor">業務對象</param>
		/// <returns>是否找到該筆紀錄</returns>
		public bool Resync(T0 bor) {
            // The position is taken before the call because the owner's handler (action 0) reloads
            // bor in place.
            int index = this.IndexOf(bor);
            if (this._proxy.Invoke(bor, 0)) {
                if (index >= 0) this.ResetItem(index);
                return true;
			} else {
                // When the owner reports the child as not found, it is removed from this list.
                if (index >= 0) this.Remove(bor);
                return false;
			}
		}
        /// <summary>
        /// 更新紀錄(當紀錄已刪除則不處理)
        /// </summary>
        /// <param name="bor">業務對象</param>
        public void Update(T0 bor) {
            // Action 1 saves the child through the owner, and the result is ignored.
            this._proxy.Invoke(bor, 1);
        }
		/// <summary>
		/// 刪除紀錄
		/// </summary>
		/// <param name="bor">業務對象</param>
		public void Delete(T0 bor) {
            this._proxy.Invoke(bor, 2);
            // The child is removed whatever Invoke returns. If Invoke throws, it stays in the
            // list.
            this.Remove(bor);
		}
        /// <summary>
        /// 加入項目
        /// </summary>
        /// <param name="dor">DOR</param>
        public virtual T0 AddRec(TRecord dor) {
            T0 bor;
            bor = this.CreateRec(dor);
            this.Add(bor);
            return bor;
        }
	}
}
