#region Using

using System.Security.Principal;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;

#endregion Using

namespace MELDADEX.APP.BO
{
    /// <summary>
    /// Defines the operating environment for all business objects and cached lists.
    /// </summary>
    public interface IServiceContext : IDatabaseContext, IBusinessContextBase
    {
        /// <summary>
        /// Service-side context; GetContext yields a session context for an identity and a token.
        /// </summary>
        ISessionContext Context { get; }

        ISessionContext GetContext(IIdentity identity, string token);
    }
}
