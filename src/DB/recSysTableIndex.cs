using System;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// One index of a table; ID 1 is the primary one.
    /// </summary>
    [Serializable]
    public class recSysTableIndex
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Column { get; set; }
    }
}
