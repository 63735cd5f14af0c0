using System;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// One application-data record; ID is its key and Style tells records of one key apart.
    /// </summary>
    [Serializable]
    public class recSysAppData : dorBase
    {
        public string Text { get; set; }
        public string Data { get; set; }
        public int Style { get; set; }
    }
}
