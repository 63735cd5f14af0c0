using System;

namespace MELDADEX.APP.BO {
	/// <summary>
	/// 觸發RecordChanged事件所需的containner，繼承於EventArgs
	/// </summary>
	public class RecordChangedEventArgs : EventArgs {
		/// <summary>
		/// 改變的方式
		/// </summary>
		public readonly RecordChangedType ChangeType;
		/// <summary>
		/// 紀錄名稱
		/// </summary>
		public readonly string TableName;
		/// <summary>
		/// 紀錄編號
		/// </summary>
		public readonly int ID;
		/// <summary>
		/// 欄位名稱
		/// </summary>
		public readonly string FieldName;
		/// <summary>
		/// 建構元
		/// </summary>
		/// <param name="changeType">檔案改變的方式</param>
		/// <param name="tableName">檔案名稱</param>
		/// <param name="id">ID編號</param>
		/// <param name="fieldName">欄位名稱</param>
		public RecordChangedEventArgs(RecordChangedType changeType, string tableName, int id, string fieldName) {
			// The fields are readonly and set only here. FieldName is null for added records and
			// for changes without a PropertyDescriptor.
			this.ChangeType = changeType;
			this.TableName = tableName;
			this.ID = id;
			this.FieldName = fieldName;
		}
	}
}
