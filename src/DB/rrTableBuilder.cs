namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Builds the schema of the table named by key.
    /// </summary>
    public delegate rrTable rrTableBuilder(string key);
}
