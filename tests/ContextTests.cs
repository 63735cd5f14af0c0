/*
 * Tests the application context: module and licence registration keyed by module number, licence
 * validity by version and expiry day, licence text, per-type objects in the business context,
 * cache and storage resets, dropping stored objects on the server, storage extensions, the
 * handover of cacheable data access objects and the object factory. Each test builds its own
 * context on a new in-memory database. The licence text test sets the static
 * gaSystem.AppDemoBegins and resets it to DateTime.MinValue in a finally block.
 */
using System;
using System.Linq;
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;
using RR.ProdLicense.Rules;
using Xunit;

namespace MELDADEX.APP.Tests
{
    public class Builder : ContextBuilderBase, IContextBuilder
    {
        public void Build(IBusinessContext ctx)
        {
            // Module 2 is registered before module 1, and the test expects Modules to list them as
            // 1, 2.
            RegisterModule(ctx, new ModuleDescriptor(2, new Version(4, 0)));
            RegisterModule(ctx, new ModuleDescriptor(1, new Version(3, 0)));
            // The license is built from a default descriptor, so it reads as invalid; module 2
            // gets no license at all, so Licenses[2] is null.
            RegisterLicense(ctx, new ModuleLicense(new LicenseDescriptor(), ctx.Application.Modules[1], 0));
        }

        /// <summary>
        /// Registering a module number that is already present throws ArgumentException.
        /// </summary>
        public static void Add(IBusinessContext ctx, ModuleDescriptor module) { new Builder().RegisterModule(ctx, module); }
    }

    public class Application : BusinessContextBase
    {
        public Application(ModuleDescriptor module, ModuleLicense license) { RegisterModule(module); RegisterLicense(license); }
    }

    /// <summary>
    /// A data access object that its session hands on when it closes.
    /// </summary>
    public class doKept : doBase
    {
        /// <summary>
        /// Cacheable is what makes the session pass this object on to the context's DataCommand
        /// list when it closes.
        /// </summary>
        public override bool Cacheable { get { return true; } }
    }

    public class aoKeep : aoBase, IActionGet
    {
        public aoKeep(ISessionContext ctx) : base(ctx) { }

        public object Get(string key, string param)
        {
            DataAccess<doSysAppData>();
            // Returns the doKept only when two requests in the same session give the same
            // instance; the test then expects only that object, not the doSysAppData one, in
            // DataCommand.
            return (DataAccess<doKept>() == DataAccess<doKept>()) ? DataAccess<doKept>() : null;
        }
    }

    public class ContextTests
    {
        private static LicenseDescriptor License(decimal version, DateTime? expires = null)
        {
            // Builds a descriptor marked valid, with the given version and an optional expiry day.
            return new LicenseDescriptor { Valid = true, Version = version, ExpireDate = expires };
        }

        [Fact]
        public void ModulesAndLicencesAreRegisteredByNumber()
        {
            RootContext ctx = Db.Context();
            new Builder().Build(ctx);

            Assert.Equal(new[] { 1, 2 }, ctx.Application.Modules.Select(m => m.Number));
            Assert.Equal(new Version(4, 0), ctx.Application.Modules[2].Version);
            Assert.False(ctx.Application.Licenses[1].Valid);
            Assert.Null(ctx.Application.Licenses[2]);
            Assert.Throws<ArgumentException>(() => Builder.Add(ctx, new ModuleDescriptor(1, new Version(1, 0))));

            ModuleDescriptor module = new ModuleDescriptor(5, new Version(1, 0));
            Application app = new Application(module, new ModuleLicense(License(0), module, 0));
            Assert.Same(module, app.Application.Modules[5]);
            Assert.True(app.Application.Licenses[5].Valid);
        }

        [Fact]
        public void ALicenceHoldsUpToItsVersionAndExpiryDay()
        {
            ModuleDescriptor v3 = new ModuleDescriptor(1, new Version(3, 9));
            ModuleDescriptor v4 = new ModuleDescriptor(1, new Version(4, 0));

            // A version 3.5 licence covers module version 3.9 but not 4.0; version 0 covers any
            // module version.
            Assert.True(new ModuleLicense(License(3.5M), v3, 0).Valid);
            Assert.False(new ModuleLicense(License(3.5M), v4, 0).Valid);
            Assert.True(new ModuleLicense(License(0), v4, 0).Valid);
            // A licence expiring today still holds; one that expired yesterday does not.
            Assert.True(new ModuleLicense(License(0, DateTime.Today), v4, 0).Valid);
            Assert.False(new ModuleLicense(License(0, DateTime.Today.AddDays(-1)), v4, 0).Valid);
            // A default descriptor is not marked valid, so the licence fails whatever the
            // versions.
            Assert.False(new ModuleLicense(new LicenseDescriptor(), v3, 0).Valid);

            ModuleLicense license = new ModuleLicense(License(3), v4, 0);
            // RefreshLicense replaces the descriptor: version 4 makes the licence hold again, and
            // a descriptor not marked valid ends it.
            license.RefreshLicense(License(4), v4);
            Assert.True(license.Valid);
            license.RefreshLicense(new LicenseDescriptor { Version = 4 }, v4);
            Assert.False(license.Valid);

            // A null descriptor or a null module throws ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => new ModuleLicense(null, v3, 0));
            Assert.Throws<ArgumentNullException>(() => new ModuleLicense(License(1), null, 0));
        }

        [Fact]
        public void ALicenceReadsFullDemoOrUnregistered()
        {
            ModuleDescriptor module = new ModuleDescriptor(1, new Version(1, 0));

            Assert.Equal(ResAppText.Text("TXT_LICENSE_FULL"), new ModuleLicense(License(0), module, 0).ToString());
            // With no demo start set, an invalid licence reads "Unregistered".
            Assert.Equal("Unregistered", new ModuleLicense(new LicenseDescriptor(), module, 0).ToString());
            try
            {
                // A demo start 60 days back makes the same invalid licence read as demo.
                gaSystem.AppDemoBegins = DateTime.Now.AddDays(-60);
                Assert.Equal(ResAppText.Text("TXT_LICENSE_DEMO"), new ModuleLicense(new LicenseDescriptor(), module, 0).ToString());
            }
            finally
            {
                // Reset so that the next test again sees no demo period.
                gaSystem.AppDemoBegins = DateTime.MinValue;
            }
        }

        [Fact]
        public void BusinessContextKeepsOneObjectPerType()
        {
            RootContext ctx = Db.Context();
            BusinessContext bc = new BusinessContext(ctx);

            // Get keeps one object per type, Create always builds a new one, Get(true) replaces
            // the kept one, and Reset drops it.
            LabelPrinterSettings first = bc.Get<LabelPrinterSettings>();
            Assert.Same(first, bc.Get<LabelPrinterSettings>());
            Assert.NotSame(first, bc.Create<LabelPrinterSettings>());
            LabelPrinterSettings fresh = bc.Get<LabelPrinterSettings>(true);
            Assert.NotSame(first, fresh);
            bc.Reset<LabelPrinterSettings>();
            Assert.NotSame(fresh, bc.Get<LabelPrinterSettings>());
            // The business context uses its root context's proxy.
            Assert.Same(ctx.Proxy, bc.Proxy);
        }

        [Fact]
        public void CacheAndStorageAreResetByTypeOrNumber()
        {
            RootContext ctx = Db.Context();

            LabelPrinterSettings cached = ctx.Cache.Get<LabelPrinterSettings>(false);
            Assert.Same(cached, ctx.Cache.Get<LabelPrinterSettings>(false));
            // Cache and Storage each keep one object per type until they are reset by its KEY
            // number.
            ctx.Cache.Reset(LabelPrinterSettings.KEY);
            Assert.NotSame(cached, ctx.Cache.Get<LabelPrinterSettings>(false));

            LabelPrinterSettings stored = ctx.Storage.Get<LabelPrinterSettings>();
            Assert.Same(stored, ctx.Storage.Get<LabelPrinterSettings>());
            ctx.Storage.Reset(LabelPrinterSettings.KEY);
            Assert.NotSame(stored, ctx.Storage.Get<LabelPrinterSettings>());
        }

        [Fact]
        public void SavingApplicationDataOnTheServerDropsTheStoredObject()
        {
            RootContext server = Db.Context(ContextTypeEnum.Server);
            LabelPrinterSettings before = server.Storage.Get<LabelPrinterSettings>();

            // On a server context, saving application data under the settings key drops the stored
            // settings, so the next Get rebuilds them with the one saved entry.
            boSysAppData.Update(server, LabelPrinterSettings.KEY, new recSysAppData { Style = 16, Text = "Label" });

            LabelPrinterSettings after = server.Storage.Get<LabelPrinterSettings>();
            Assert.NotSame(before, after);
            Assert.Single(after.List);

            RootContext client = Db.Context();
            LabelPrinterSettings kept = client.Storage.Get<LabelPrinterSettings>();
            // On a client context the same save leaves the stored object in place.
            boSysAppData.Update(client, LabelPrinterSettings.KEY, new recSysAppData { Style = 16 });
            Assert.Same(kept, client.Storage.Get<LabelPrinterSettings>());
        }

        [Fact]
        public void TheDataBufferHoldsExtensionsByType()
        {
            RootContext ctx = Db.Context();

            ctx.Storage.Add(new DescriptorRms(true, "2.1"));
            LabelPrinterSettings stored = ctx.Storage.Get<LabelPrinterSettings>();
            // Clear drops stored objects such as the settings but keeps the added extension; its
            // version string "2.1" reads back as 2.1.
            ctx.Storage.Clear();

            Assert.Equal(new Version(2, 1), ctx.Storage.Read<DescriptorRms>().Version);
            Assert.NotSame(stored, ctx.Storage.Get<LabelPrinterSettings>());
            // A null version string gives version 1.0.
            Assert.Equal(new Version(1, 0), new DescriptorRms(false, null).Version);
            // Reading an extension that was never added throws ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => Db.Context().Storage.Read<DescriptorRms>());
        }

        [Fact]
        public void ASessionHandsOnItsCacheableDataAccessWhenItCloses()
        {
            RootContext ctx = Db.Context();

            // Runs aoKeep's Get in a session that closes when the call returns.
            object kept = ctx.Proxy.Get(ctx, typeof(aoKeep), null, null);

            Assert.IsType<doKept>(kept);
            Assert.Same(kept, Assert.Single(ctx.DataCommand.List));
        }

        [Fact]
        public void ObjectFactoryCreatesByNameOrType()
        {
            RootContext ctx = Db.Context();

            Assert.IsType<LabelPrinterSettings>(ObjectFactory.GetObject(typeof(LabelPrinterSettings), ctx));
            // The factory accepts a type or an assembly-qualified name; a context is needed for
            // these types.
            Assert.IsType<LabelPrinterSettings>(ObjectFactory.GetObject(typeof(LabelPrinterSettings).AssemblyQualifiedName, ctx));
            Assert.IsType<boSysAppData>(ObjectFactory.GetObject<boSysAppData>(ctx));
            Assert.IsType<System.Text.StringBuilder>(ObjectFactory.GetObject("System.Text.StringBuilder"));
            // For an unknown name, GetObjectSafe returns null and GetObject throws
            // TypeLoadException; a null context for boSysAppData throws ArgumentException.
            Assert.Null(ObjectFactory.GetObjectSafe("No.Such.Type"));
            Assert.Throws<TypeLoadException>(() => ObjectFactory.GetObject("No.Such.Type"));
            Assert.Throws<ArgumentException>(() => ObjectFactory.GetObject(typeof(boSysAppData), null));
        }
    }
}
