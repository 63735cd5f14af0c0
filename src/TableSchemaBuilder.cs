/*
 * Factory that builds an rrTable for a string key within a business context.
 */
#region Preamble


using MELDADEX.APP.DB;

#endregion Using

namespace MELDADEX.APP.BO
{
	public delegate rrTable TableSchemaBuilder(string key, IBusinessContext ctx);
}
