/*
 * Posts a record and query with a parameter, reporting through an IActionWorker.
 */
namespace MELDADEX.APP.BO
{
    public interface IActionPostAsync
    {
        object PostAsync(object rec, object query, string param, IActionWorker worker);
    }
}
