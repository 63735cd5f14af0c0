/*
 * Contract for entries exposing a lookup code and a lookup name.
 */
namespace MELDADEX.APP.Common
{
    public interface ILookupable
    {
        string LookupCode { get; }
        string LookupName { get; }
    }
}
