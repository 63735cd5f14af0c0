namespace MELDADEX.APP.Common
{
    /// <summary>
    /// Describes a report; no member is read.
    /// </summary>
    public class ReportDescriptor
    {
    }
}
