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
      // The key arrives encoded and is decoded before the lookup; Select decodes it the same way.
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

    public object Post(object rec, String key, string param)
		{
			dorSysAppRole bor;

			// The record must be a dorSysAppRole; any other type fails at the cast below.
			if (rec == null)
				throw new System.ArgumentNullException("record");

			bor = (dorSysAppRole) rec;

      using (SqlDatabaseScope scope = this.BeginTran())
      {
        // A non-empty key deletes the record; either branch runs inside the transaction.
        if (String.IsNullOrEmpty(key))
          this.Post(scope, bor);
        else
          this.Delete(scope, bor);

        scope.Commit();
      }

      // Reached only after Commit, so if the write throws the record keeps its pending changes.
      bor.AcceptChanges();
      return bor;
		}
		#endregion

		#region Private post/delete member functions...

    private void Post(SqlDatabaseScope scope, dorSysAppRole bor)
    {
      // A role not stored yet has no ID (or a temporary negative one) and gets a new ID.
      if (bor.ID <= 0)
        this.DataAccess<doSysAppRole>().Insert(scope, bor);
      else
        this.DataAccess<doSysAppRole>().Update(scope, bor);
    }

    private void Delete(SqlDatabaseScope scope, dorSysAppRole bor)
    {
      this.DataAccess<doSysAppRole>().Delete(scope, bor);
    }
    #endregion
  }
}
