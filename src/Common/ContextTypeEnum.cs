namespace MELDADEX.APP.Common
{
    /// <summary>
    /// Where a context runs: a client session or the server.
    /// </summary>
    public enum ContextTypeEnum
    {
        context,
        Server
    }
}
