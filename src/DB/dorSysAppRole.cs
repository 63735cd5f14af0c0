using System;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// An application role and its privilege list.
    /// </summary>
    [Serializable]
    public class dorSysAppRole : dorBase
    {
        public int AppID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public bool Inactive { get; set; }
        public string Privileges { get; set; }
        public string Rules { get; set; }
    }
}
