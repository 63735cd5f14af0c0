/*
 * Contract for records exposing a string KEY.
 */
namespace MELDADEX.APP.Common
{
    public interface IRecordKEY
    {
        string KEY { get; }
    }
}
