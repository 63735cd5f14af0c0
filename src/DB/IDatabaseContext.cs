/*
 * Contract for a context that exposes its SqlDatabase.
 */
namespace MELDADEX.APP.DB
{
    public interface IDatabaseContext
    {
        SqlDatabase Database { get; }
    }
}
