/*
 * Entry type for IDictionary: a record that carries a code, a name and an inactive flag.
 */
#region Using


using MELDADEX.APP.Common;

#endregion Using

namespace MELDADEX.APP.BO
{
	public interface IDictionaryEntry : IListable, IRecord, IListLookupable, ILookupable
    {
        string Code { get; }
        string Name { get; }
        bool Inactive { get; }
	}
}
