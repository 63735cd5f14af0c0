/*
 * Two copy forms: one returns a new T, the other copies into a given T.
 */
#region Using


using MELDADEX.APP.Common;
using MELDADEX.APP.DB;

#endregion Using

namespace MELDADEX.APP.BO
{
	public interface IRecordCopy<T>
	{
		T Copy(bool clone);
		void Copy(T copy, bool clone);
	}
}
