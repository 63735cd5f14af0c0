#region Using


using MELDADEX.APP;
using MELDADEX.APP.DB;
using MELDADEX.APP.Common;

#endregion Using

namespace MELDADEX.APP.BO
{
    /// <summary>
    /// Defines the set of commands that are known to the framework.
    /// </summary>
    public static class ActionCommand
    {
        /// <summary>
        /// DEFAULT is null, so an absent command string equals it.
        /// </summary>
        public const string DEFAULT = null;
        public const string DELETE = "D";
        public const string UPDATE = "U";
    }
}
