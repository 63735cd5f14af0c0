using System;

namespace MELDADEX.APP.Common
{
    /// <summary>
    /// Program-wide values that the host program sets.
    /// </summary>
    public static class gaSystem
    {
        #region Public

        /// <summary>
        /// The day the demo period began; unset it is DateTime.MinValue, so the demo is long over.
        /// </summary>
        public static DateTime AppDemoBegins { get; set; }

        #endregion
    }
}
