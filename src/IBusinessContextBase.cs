/*
 * Groups the managers every context exposes: action proxy, descriptor, application, cache,
 * storage, dictionary and table schema. IServiceContext and IBusinessContext both extend it, so
 * shared code can accept either one.
 */
#region Using


using MELDADEX.APP.Common;
using MELDADEX.APP.DB;

#endregion Using

namespace MELDADEX.APP.BO
{
    /// <summary>
    /// Interface for all context indexers.
    /// </summary>
    public interface IBusinessContextBase
    {
        IActionManager Proxy { get; }
        ContextDescriptor Descriptor { get; }
        ContextApplicationManager Application { get; }
        ContextCacheManager Cache { get; }
        ContextDataManager Storage { get; }
        DictionaryManager Dictionary { get; }
        TableSchemaManager TableSchema { get; }
    }
}
