/*
 * Callback taking a record and an integer action, returning a bool.
 */
#region Using


using MELDADEX.APP.BO;

#endregion Using

namespace MELDADEX.APP.BO
{
	public delegate bool ListRecordParentProxy<T>(T bor, int action);
}
