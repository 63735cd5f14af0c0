/*
 * Record resynchronization contract whose Resync call reports its outcome as a bool.
 */
#region Using

using MELDADEX.APP.Common;
using MELDADEX.APP.DB;

#endregion Using

namespace MELDADEX.APP.BO
{
	public interface IRecordResync
	{
		bool Resync();
	}
}
