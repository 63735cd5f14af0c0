/*
 * Serves login-role records. Select returns null when the login-role table is missing from the
 * default scope; otherwise it reads the rows for the decoded key. Post checks for null and hands
 * back the record cast to dorSysLoginRole, writing nothing.
 */
using System;

using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO
{
	/// <summary>
	/// System application role assigned to User
	///		a. Pull list for login
	/// </summary>
	public class aoSysLoginRole : aoBase, IActionSelect, IActionPost
	{
		public aoSysLoginRole(ISessionContext ctx)
			: base(ctx)
		{
		}

		#region IActionSelect Members

		public object Select(object query, object rec, string key, string param)
		{
			SqlDatabaseScope scope = this.DefaultScope;

			// Checking for the table first lets callers get null instead of a query error when the
			// table has not been created.
			if (!Helper.TableExists(scope, doSysLoginRole.GetTableName(scope)))
				return null;

			return doSysLoginRole.Select(scope, ParamEncoder.DecodeKey(key));
		}

		#endregion

		#region IActionPost Members

		public object Post(object rec, string key, string param)
		{
			if (rec == null)
				throw new ArgumentNullException("record");

			// A record of any other type raises InvalidCastException here.
			return (dorSysLoginRole)rec;
		}

		#endregion
	}
}
