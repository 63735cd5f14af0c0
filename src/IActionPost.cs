/*
 * Posts a record object under a string key and parameter, returning an object.
 */
namespace MELDADEX.APP.BO
{
    public interface IActionPost
    {
        object Post(object rec, string key, string param);
    }
}
