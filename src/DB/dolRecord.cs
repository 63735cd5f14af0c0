namespace MELDADEX.APP.DB
{
    /// <summary>
    /// A list of records as one reply, with the page it is and the number of pages.
    /// </summary>
    public class dolRecord<T>
    {
        #region Constructor

        public dolRecord(T[] list)
            : this(list, 0, 0)
        {
        }

        public dolRecord(T[] list, int pages, int currentPage)
        {
            this.List = list;
            this.Pages = pages;
            this.CurrentPage = currentPage;
        }

        #endregion

        #region Properties

        public T[] List { get; private set; }

        public int Pages { get; private set; }

        public int CurrentPage { get; private set; }

        #endregion
    }
}
