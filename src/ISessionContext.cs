#region Using


using MELDADEX.APP.Common;
using MELDADEX.APP.DB;

#endregion Using

namespace MELDADEX.APP.BO
{
    /// <summary>
    /// Defines the operating environment for all business objects and cached lists.
    /// </summary>
    public interface ISessionContext : IDatabaseContext, IBusinessContext, IBusinessContextBase
    {
        /// <summary>
        /// Per-session context joining the database and business contexts, plus user cache and
        /// commands.
        /// </summary>
        IMiniCache UserCache { get; }

        DataCommandManager DataCommand { get; }
    }
}
