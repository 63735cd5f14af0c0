/*
 * Reads and updates user-defined field data through the context proxy, keyed by an integer ID
 * passed through ParamEncoder.EncodeKey. The instance methods use the object's own Context. The
 * static ones take a context, so callers need no instance, and issue the same calls. Get asks for
 * one record, List for all rows under the ID, and Update posts one record with the "U" parameter.
 */
using System;
using System.Collections.Generic;

using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO
{
	/// <summary>
	/// User defined field data
	/// </summary>
	public class boSysAppData : bdoBase
	{
		public boSysAppData(IBusinessContext ctx) : base(ctx)
		{
		}

		//=================================================
		public recSysAppData Get(int ID)
		{
			// A null result passes the cast; a result of any other type raises
			// InvalidCastException.
			return (recSysAppData)this.Context.Proxy.Get(this.Context, typeof(aoSysAppData), ParamEncoder.EncodeKey(ID), null);
		}

		public recSysAppData[] List(int ID)
		{
			return (recSysAppData[])this.Context.Proxy.Select(this.Context, typeof(aoSysAppData), null, null, ParamEncoder.EncodeKey(ID), null);
		}

		public void Update(int ID, recSysAppData rec)
		{
			if (rec == null)
				throw new ArgumentNullException("rec");

			this.Context.Proxy.Post(this.Context, typeof(aoSysAppData), rec, ParamEncoder.EncodeKey(ID), "U");
		}

		//=================================================
		public static recSysAppData Get(IBusinessContext ctx, int ID)
		{
			return (recSysAppData)ctx.Proxy.Get(ctx, typeof(aoSysAppData), ParamEncoder.EncodeKey(ID), null);
		}

		public static recSysAppData[] List(IBusinessContext ctx, int ID)
		{
			return (recSysAppData[])ctx.Proxy.Select(ctx, typeof(aoSysAppData), null, null, ParamEncoder.EncodeKey(ID), null);
		}

		public static void Update(IBusinessContext ctx, int ID, recSysAppData rec)
		{
			if (rec == null)
				throw new ArgumentNullException("rec");

			ctx.Proxy.Post(ctx, typeof(aoSysAppData), rec, ParamEncoder.EncodeKey(ID), "U");
		}
	}
}
