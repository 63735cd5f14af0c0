namespace MELDADEX.APP.Common
{
    /// <summary>
    /// Describes a login; no member is read.
    /// </summary>
    public class LoginDescriptor
    {
    }
}
