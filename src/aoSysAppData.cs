/*
 * Exposes system application data records to the action pipeline. Select and Get decode the key to
 * a numeric id and read through doSysAppData, while Post writes inside one transaction, with the
 * operation chosen by the param code. After the commit, on a server context, the cached storage
 * for that id is reset so later reads see the change. aoServerContex separately returns a snapshot
 * of the server's descriptor, license and loaded modules.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO
{
    public class aoServerContex : aoBase
    {
        public aoServerContex(ISessionContext ctx)
            : base(ctx)
        {
        }

        public ServerDescriptor Get()
        {
            var list = new List<ModuleDescriptor>();
            foreach (var item in Context.Application.Modules)
            {
                list.Add(item);
            }
            // The modules are copied into a new array, so the descriptor does not follow later
            // changes to the application's module collection.
            return new ServerDescriptor(Context.Descriptor, Context.Access.ServerLicense, list.ToArray());
        }
    }
    public class aoSysAppData : aoBase, IActionSelect, IActionGet, IActionPost
    {
        public aoSysAppData(ISessionContext ctx)
            : base(ctx)
        {
        }
		
		#region Query
		
		public object Select(object query, object rec, string key, string param)
		{
			return DataAccess<doSysAppData>().GetList(DefaultScope, ParamEncoder.DecodeKey(key));
		}

        public object Get(string key, string param)
        {
            return DataAccess<doSysAppData>().Get(DefaultScope, ParamEncoder.DecodeKey(key));
        }
		
		#endregion Query
		
		#region Post		
		
		public object Post(object rec, string key, string param)
		{
		    if (rec == null) throw new ArgumentNullException("record");
		    
		    int id = ParamEncoder.DecodeKey(key);
		    
			using(SqlDatabaseScope ctx = BeginTran ())
			{
                // An empty param expects an array of records. "U" and "I" expect a single record
                // and both end in an insert, and "D" deletes. Any other value does nothing but
                // still commits and still resets storage.
                if(String.IsNullOrEmpty(param))
                    PostArray(ctx, id, (recSysAppData[])rec);
                else if(param == "U")
                    PostInsert(ctx, id, (recSysAppData)rec);
                else if(param == "I")
                    DataAccess<doSysAppData>().Insert(ctx, id, (recSysAppData)rec);
                else if(param == "D")
                    DataAccess<doSysAppData>().Delete(ctx, id, (recSysAppData)rec);
				ctx.Commit();
			}
			if(Context.Descriptor.Type == ContextTypeEnum.Server)
			{
                Context.Storage.Reset(id);
            }
            return null;
		}
		private void PostArray(SqlDatabaseScope ctx, int id, recSysAppData[] recs)
		{
            if(recs != null)
            {
                foreach(recSysAppData rec in recs)
                {
                    // Null entries in the array are skipped rather than failing the whole
                    // transaction.
                    if(rec != null) PostInsert(ctx, id, rec);
                }
            }
		}
		private void PostInsert(SqlDatabaseScope ctx, int id, recSysAppData rec)
		{
			DataAccess<doSysAppData>().Insert(ctx, id, rec);
		}
		#endregion Post
    }
}
