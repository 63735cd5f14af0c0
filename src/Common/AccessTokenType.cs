namespace MELDADEX.APP.Common
{
    /// <summary>
    /// Kind of access asked of an IAccessEntity; no value is read.
    /// </summary>
    public enum AccessTokenType
    {
    }
}
