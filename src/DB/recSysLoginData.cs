using System;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// One per-login data record; Style tells records of one key apart.
    /// </summary>
    [Serializable]
    public class recSysLoginData : dorBase
    {
        public string Text { get; set; }
        public string Data { get; set; }
        public int Style { get; set; }
    }
}
