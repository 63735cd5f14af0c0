/*
 * Signature for a parameterless factory returning a dictionary of IDictionaryEntry items.
 */
#region Using


#endregion Using

namespace MELDADEX.APP.BO
{
    public delegate IDictionary<T> DictionaryResolver<T>()
        where T : IDictionaryEntry;
}
