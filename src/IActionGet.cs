/*
 * Fetches an object by string key with an extra string parameter.
 */
namespace MELDADEX.APP.BO
{
    public interface IActionGet
    {
        object Get(string key, string param);
    }
}
