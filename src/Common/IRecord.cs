/*
 * Contract for records identified by an integer ID.
 */
namespace MELDADEX.APP.Common
{
    public interface IRecord
    {
        int ID { get; }
    }
}
