/*
 * Serves app-role records: Get and Select decode the incoming key and read through the role data
 * access, while Post either saves or deletes one record inside a transaction. ContextAccessManager
 * reads a role through Get, with a key built by ParamEncoder.EncodeKey.
 */
using System;
using System.Linq;

using MELDADEX.APP.DB;
using MELDADEX.APP.Common;

namespace MELDADEX.APP.BO
{
  public class aoSysAppRole : aoBase, IActionGet, IActionSelect, IActionPost
	{
    #region Constructor(s)...

    public aoSysAppRole(ISessionContext ctx)
		    : base(ctx)
		{
		}

    #endregion

    #region IActionGet Members...

    public object Get(String key, String param)
		{
      return DataAccess<doSysAppRole>().Get(this.DefaultScope, ParamEncoder.DecodeKey(key));
		}

    #endregion

    #region IActionSelect Members...

    public object Select(object query, object rec, String key, String param)
		{
			return doSysAppRole.Select(this.DefaultScope, ParamEncoder.DecodeKey(key));
		}

    #endregion

    #region IActionPost Members...

    /// <summary>
    /// An empty or null key means save, and any non-empty key means delete. The commit runs only
    /// after that branch returns, so an exception skips both the commit and AcceptChanges. On
    /// success the same record instance is returned, with its changes accepted.
    /// </summary>
    public object Post(object rec, String key, string param)
		{
			dorSysAppRole dor;

			if (rec == null)
				throw new System.ArgumentNullException("record");

			// A record of any other type fails this cast with InvalidCastException before any
			// transaction starts.
			dor = (dorSysAppRole) rec;

      using (SqlDatabaseScope scope = this.BeginTran())
      {
        if (String.IsNullOrEmpty(key))
          this.Post(scope, dor);
        else
          this.Delete(scope, dor);

        scope.Commit();
      }

      dor.AcceptChanges();
      return dor;
		}
		#endregion

		#region Private post/delete member functions...

    private void Post(SqlDatabaseScope scope, dorSysAppRole dor)
    {
      // A role not stored yet has no ID (or a temporary negative one) and gets a new ID.
      if (dor.ID <= 0)
        this.DataAccess<doSysAppRole>().Insert(scope, dor);
      else
        this.DataAccess<doSysAppRole>().Update(scope, dor);
    }

    private void Delete(SqlDatabaseScope scope, dorSysAppRole dor)
    {
      this.DataAccess<doSysAppRole>().Delete(scope, dor);
    }
    #endregion
  }
}
