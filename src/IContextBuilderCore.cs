/*
 * Extends IContextBuilder with a getter for a service context and a Title string.
 */
using MELDADEX.APP.Common;

namespace MELDADEX.APP.BO
{
    public interface IContextBuilderCore : IContextBuilder
    {
        IServiceContext GetContext();
        string Title { get; }
    }
}
