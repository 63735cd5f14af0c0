/*
 * Reads and writes login data rows addressed by a pair of ids packed into the key as
 * "first:second", and reads table index schema. SplitKey unpacks the key for both Select and Post.
 * Post inserts when param is empty and deletes otherwise, inside one committed transaction.
 * aoSysTableSchema answers from the in-memory schema on a server context for non-service access,
 * and from the database in every other case.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO
{
    public class aoSysLoginData : aoBase, IActionSelect, IActionPost
    {
        public aoSysLoginData(ISessionContext ctx)
            : base(ctx)
        {
        }

        #region Query

        public object Select(object query, object rec, string key, string param)
        {
			int id1, id2;
			SplitKey(key, out id1, out id2);
            return DataAccess<doSysLoginData>().GetList(DefaultScope, id1, id2);
		}
		
		#endregion Query

        #region Post

        public object Post(object rec, string key, string param)
        {
			if (rec == null) throw new ArgumentNullException("record");
			
			int id1, id2;
			SplitKey(key, out id1, out id2);

			
			using(SqlDatabaseScope ctx = BeginTran ())
			{
			    if(String.IsNullOrEmpty(param))
 					DataAccess<doSysLoginData>().Insert(ctx, id1, id2, (recSysLoginData)rec);
 				else
 					DataAccess<doSysLoginData>().Delete(ctx, id1, id2, (recSysLoginData)rec); 					
				ctx.Commit();
			}
			return null;
		}
		private void SplitKey(string key, out int id1, out int id2)
		{
			if(String.IsNullOrEmpty(key))
				throw new ArgumentNullException("key");
				
			// For "12:34" this gives id1 = 12 and id2 = 34. Parts after the second are ignored,
			// and a part that is not an integer leaves its id at 0 because the TryParse result is
			// not checked.
			string[] ss = key.Split(new char[]{ ':' });
			if(ss == null || ss.Length < 2) throw new Exception(ResAppText.Text("ERR_INVALID_REQUEST"));
			int.TryParse(ss[0], out id1);
			int.TryParse(ss[1], out id2);
    	}

		#endregion Post		
    }
    
    public class aoSysTableSchema : aoBase, IActionSelect
    {
        public aoSysTableSchema(ISessionContext ctx)
            : base(ctx)
        {
        }

        public object Select(object query, object rec, string key, string param)
        {
			if(Context.Descriptor.Type == ContextTypeEnum.Server && Context.Access.IsService == false)
				return Context.TableSchema.Indexes(key);
			
            return doSysTableSchema.GetTableIndexes(DefaultScope, key);
        }
    }
}
