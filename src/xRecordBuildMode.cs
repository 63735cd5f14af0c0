/*
 * Build mode whose None value is zero, the enum's default.
 */
#region Preamble


#endregion Using

namespace MELDADEX.APP.BO
{
	public enum xRecordBuildMode
	{
		None = 0,
		Edit = 1,
		Load = 2
	}
}
