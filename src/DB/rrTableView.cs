namespace MELDADEX.APP.DB
{
    /// <summary>
    /// A view over a table: the query sent with each select, its record cap and filter text.
    /// </summary>
    public class rrTableView
    {
        public rrTableView(rrTable table)
        {
            this.Table = table;
        }

        public rrTable Table { get; private set; }

        public object Query { get; set; }

        /// <summary>
        /// 0 or less means no cap.
        /// </summary>
        public int MaxRecords { get; set; }

        public string FilterText { get; set; }
    }
}
