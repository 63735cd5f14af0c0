namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Parent records and their child records as one reply.
    /// </summary>
    public class dolRecord<T, U>
    {
        #region Constructor

        public dolRecord(T[] list, U[] list2)
        {
            this.List = list;
            this.List2 = list2;
        }

        #endregion

        #region Properties

        public T[] List { get; private set; }

        public U[] List2 { get; private set; }

        #endregion
    }
}
