/*
 * Registers module descriptors and licenses, each under its Number, into an application manager.
 * ContextBuilderBase writes into the manager of a context it is given. BusinessContextBase creates
 * and owns its own manager and registers into that one.
 */
using MELDADEX.APP.Common;

namespace MELDADEX.APP.BO
{
    public class ContextBuilderBase
    {
        protected void RegisterLicense(IBusinessContextBase ctx, ModuleLicense license)
        {
            ctx.Application.Licenses.Register(license.Number, license);
        }
        protected void RegisterModule(IBusinessContextBase ctx, ModuleDescriptor module)
        {
            ctx.Application.Modules.Register(module.Number, module);
        }
        protected void RegisterAccess(IBusinessContextBase ctx, int appid)
        {
        }
    }

    public class BusinessContextBase
    {
        /// <summary>
        /// Created once in the constructor and exposed through Application.
        /// </summary>
        ContextApplicationManager appManager;

        public BusinessContextBase()
        {
            appManager = new ContextApplicationManager();
        }

        public ContextApplicationManager Application { get { return appManager; } }

        protected void RegisterModule(ModuleDescriptor module)
        {
            appManager.Modules.Register(module.Number, module);
        }
        protected void RegisterLicense(ModuleLicense license)
        {
            appManager.Licenses.Register(license.Number, license);
        }
    }
}
