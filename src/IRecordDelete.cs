/*
 * A single Delete call for records, taking no arguments and returning nothing.
 */
namespace MELDADEX.APP.BO
{
    public interface IRecordDelete
    {
        void Delete();
    }
}
