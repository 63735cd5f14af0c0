/*
 * Contract for list entries exposing a lookup group and a blocked flag.
 */
namespace MELDADEX.APP.Common
{
    public interface IListLookupable
    {
        string LookupGroup { get; }
        bool LookupBlocked { get; }
    }
}
