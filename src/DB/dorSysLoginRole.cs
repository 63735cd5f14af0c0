using System;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// The manager role given to a login.
    /// </summary>
    [Serializable]
    public class dorSysLoginRole : dorBase
    {
        public int LoginID { get; set; }
        public int ManagerRoleId { get; set; }
    }
}
