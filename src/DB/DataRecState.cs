namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Where a record stands between the program and the database.
    /// </summary>
    public enum DataRecState
    {
        New,
        Created,
        Added,
        Readonly,
        Unchanged,
        Updated,
        Deleted,
        Detached
    }
}
