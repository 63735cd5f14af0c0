namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Default is the read scope outside a transaction; LoginTran a transaction opened by an
    /// action, SharedTran one opened to be shared.
    /// </summary>
    public enum SqlDatabaseScopeType
    {
        Default,
        LoginTran,
        SharedTran
    }
}
