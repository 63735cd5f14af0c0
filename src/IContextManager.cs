/*
 * Minimal contract for a context-related manager whose only operation is Clear.
 */
#region Using


#endregion Using

namespace MELDADEX.APP.BO
{
    public interface IContextManager
    {
        void Clear();
    }
}
