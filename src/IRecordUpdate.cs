/*
 * A single parameterless Update call for records, with no result returned.
 */
namespace MELDADEX.APP.BO
{
    public interface IRecordUpdate
    {
        void Update();
    }
}
