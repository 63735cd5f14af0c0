/*
 * Kinds of record change: changed, added or deleted; RecordChanged is the zero value.
 */
#region Using


#endregion Using

namespace MELDADEX.APP.BO
{
    public enum RecordChangedType
	{
		RecordChanged,
		RecordAdded,
		RecordDeleted
    }
}
