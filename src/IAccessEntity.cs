/*
 * Lets an entity answer whether a given AccessTokenType access is permitted.
 */
using MELDADEX.APP.Common;

namespace MELDADEX.APP.BO
{
    public interface IAccessEntity
    {
        bool AccessOK(AccessTokenType access);
    }
}
