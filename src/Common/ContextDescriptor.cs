namespace MELDADEX.APP.Common
{
    /// <summary>
    /// Describes a context; its Type decides cache sizes and server-side resets.
    /// </summary>
    public class ContextDescriptor
    {
        #region Constructor

        public ContextDescriptor(ContextTypeEnum type)
        {
            this.Type = type;
        }

        #endregion

        #region Properties

        public ContextTypeEnum Type { get; private set; }

        #endregion
    }
}
