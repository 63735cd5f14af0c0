/*
 * Returns the back end's current date. SystemInfo sends the DATE key through the context proxy to
 * aoSysInformation. Its Get passes the request to doSysInformation with the default scope and
 * returns null for any other key.
 */
using System;

using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO
{
	public static class SystemInfo
	{
		// Date ------------------------------
		public static DateTime GetCurrentDateTime(IBusinessContext ctx)
		{
			return (DateTime)ctx.Proxy.Get(ctx, typeof(aoSysInformation), aoSysInformation.CMD_DATE, null);
		}

		public static DateTime GetCurrentDate(IBusinessContext ctx)
		{
			// Drops the time of day, so a value taken at 23:59 and one taken at 00:00 the same day
			// compare equal.
			return SystemInfo.GetCurrentDateTime(ctx).Date;
		}
	}

	// aoSysInformation ---------------------------------
	// Inquiry current date from back end systems
	public class aoSysInformation : aoBase, IActionGet
	{
		public const string CMD_DATE = "DATE";

		public aoSysInformation(ISessionContext ctx)
			: base(ctx)
		{
		}

		#region IActionGet Members

		public object Get(string key, string param)
		{
			SqlDatabaseScope scope = this.DefaultScope;

			switch (key)
			{
				case CMD_DATE:
					return doSysInformation.GetCurrentDate(scope);
			}
			return null;
		}

		#endregion
	}
}
