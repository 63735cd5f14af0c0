/*
 * Dispatches select, get, post and background post calls for a business context and target type,
 * passing keys and parameters as strings. IActionSelect, IActionGet, IActionPost and
 * IActionPostAsync mirror these calls without the context and type arguments.
 */
#region Using

using System;
using System.ComponentModel;

using MELDADEX.APP.DB;

#endregion Using

namespace MELDADEX.APP.BO
{
	public interface IActionManager
	{
		object Select(IBusinessContext context, Type type, object query, object rec, string key, string param);
		object Get(IBusinessContext context, Type type, string key, string param);
		object Post(IBusinessContext context, Type type, object rec, string key, string param);
		object PostAsync(IBusinessContext context, Type type, object rec, object query, string param, BackgroundWorker worker);

		void Close();
	}
}
