/*
 * Contract for a string-keyed object store with get, add, remove and flush.
 */
namespace MELDADEX.APP.Common
{
    public interface IDataStore
    {
        object Get(string key);
        void Add(string key, object value);
        void Remove(string key);
        void Flush();
    }
}
