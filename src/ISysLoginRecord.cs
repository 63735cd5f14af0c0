/*
 * Login record shape with the same code, name and inactive members as IDictionaryEntry.
 */
using MELDADEX.APP.Common;

namespace MELDADEX.APP.BO
{
    public interface ISysLoginRecord : IRecord
    {
        string Code { get; }
        string Name { get; }
        bool Inactive { get; }
    }
}
