/*
 * Selects by query, record, key and parameter, returning an untyped object result.
 */
namespace MELDADEX.APP.BO
{
    public interface IActionSelect
    {
        object Select(object query, object rec, string key, string param);
    }
}
