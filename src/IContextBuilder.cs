namespace MELDADEX.APP.BO
{
    /// <summary>
    /// Defines the interface to build a runtime context.
    /// </summary>
    public interface IContextBuilder
    {
        /// <summary>
        /// Fills in a context supplied by the caller and returns nothing.
        /// </summary>
        void Build(IBusinessContext ctx);
    }
}
