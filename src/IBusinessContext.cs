#region Using


using MELDADEX.APP.DB;
using MELDADEX.APP.Common;

#endregion Using

namespace MELDADEX.APP.BO
{
    /// <summary>
    /// Defines the operating environment for all business objects and cached lists.
    /// </summary>
    public interface IBusinessContext : IBusinessContextBase
    {
        /// <summary>
        /// Adds the store-admin start flag and access management to the base context.
        /// </summary>
        bool StartAsStoreAdmin { get; }
        ContextAccessManager Access { get; }
    }
}
