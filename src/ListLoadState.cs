/*
 * Three-valued load state for lists; Complete is the default zero value.
 */
#region Using


#endregion Using

namespace MELDADEX.APP.BO
{
    public enum ListLoadState
	{
		Complete,
		Partial,
		Page
    }
}
