/*
 * Answers whether access identified by a string token is permitted.
 */
#region Using


#endregion Using

namespace MELDADEX.APP.BO
{
	public interface IAccessManager
	{
		bool AccessOK(string token);
	}
}
