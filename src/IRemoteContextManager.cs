/*
 * Context manager that supports Close in addition to the Clear it inherits from IContextManager.
 */
namespace MELDADEX.APP.BO
{
    public interface IRemoteContextManager : IContextManager
    {
        void Close();
    }
}
