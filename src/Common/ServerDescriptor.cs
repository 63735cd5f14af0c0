using RR.ProdLicense.Rules;

namespace MELDADEX.APP.Common
{
    /// <summary>
    /// What the server reports about itself: its context, its licence and its modules.
    /// </summary>
    public class ServerDescriptor
    {
        #region Constructor

        public ServerDescriptor(ContextDescriptor context, LicenseDescriptor license, ModuleDescriptor[] modules)
        {
            this.Context = context;
            this.License = license;
            this.Modules = modules;
        }

        #endregion

        #region Properties

        public ContextDescriptor Context { get; private set; }

        public LicenseDescriptor License { get; private set; }

        public ModuleDescriptor[] Modules { get; private set; }

        #endregion
    }
}
