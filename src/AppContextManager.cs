/*
 * Holds the licensing context of the application: a manager with module descriptors, per-module
 * licence results and a server slot, plus a server object with its own module and licence lists.
 * All the lists share ContextDictionary, an int-keyed sorted store that is read by number or
 * enumerated in ascending key order. ModuleLicense pairs one licence descriptor with one module.
 * It counts as valid only when the licence is valid, the module's major version does not exceed a
 * nonzero licence version, and any expiry date has not passed.
 */
using System;
using System.Collections.Generic;
using RR.ProdLicense.Rules;
using MELDADEX.APP.Common;

namespace MELDADEX.APP.BO
{
    /// <summary>
    /// Holds module descriptors and per-module licence results. Both lists start empty and can only
    /// be filled inside this assembly, because ContextDictionary.Register is internal.
    /// </summary>
    public class ContextApplicationManager
    {
        #region Constructor and fields

        private ContextModuleList _appModules;
        private ContextModuleLicenseList _modLicenses;
        /// <summary>
        /// No member of this class assigns this after the constructor, so Server returns null.
        /// </summary>
        private ContextApplicationSever _appServer;

        public ContextApplicationManager()
        {
            _appModules = new ContextModuleList();
            _modLicenses = new ContextModuleLicenseList();
            _appServer = null;
        }

        #endregion

        #region Properties

        public ContextModuleList Modules
        {
            get { return _appModules; }
        }

        public ContextModuleLicenseList Licenses
        {
            get { return _modLicenses; }
        }

        public ContextApplicationSever Server
        {
            get { return _appServer; }
        }

        #endregion
    }

    public class ContextApplicationSever
    {
        #region Constructor and fields

        private ContextModuleList _appModules;
        private ContextLicenseList _appLicenses;

        public ContextApplicationSever()
        {
            _appModules = new ContextModuleList();
            _appLicenses = new ContextLicenseList();
        }

        #endregion

        #region Properties

        public ContextModuleList Modules
        {
            get { return _appModules; }
        }

        public ContextLicenseList Licenses
        {
            get { return _appLicenses; }
        }

        #endregion
    }

    public class ContextModuleList : ContextDictionary<ModuleDescriptor>
    {
        public ContextModuleList() : base() { }
    }

    public class ContextLicenseList : ContextDictionary<LicenseDescriptor>
    {
        public ContextLicenseList() : base() { }
    }

    public class ContextModuleLicenseList : ContextDictionary<ModuleLicense>
    {
        public ContextModuleLicenseList() : base() { }
    }

    public class ContextDictionary<T> : System.Collections.Generic.IEnumerable<T>
    {
        #region Constructor and fields

        /// <summary>
        /// Sorted by number, so enumeration yields items in ascending key order, not in
        /// registration order.
        /// </summary>
        private SortedList<int, T> _prop;

        public ContextDictionary()
        {
            _prop = new SortedList<int, T>();
        }

        #endregion

        #region Public

        /// <summary>
        /// A number that was never registered returns default(T), which is null for reference
        /// types, instead of throwing.
        /// </summary>
        public T this[int number]
        {
            get
            {
                T o;

                _prop.TryGetValue(number, out o);

                return o;
            }
        }

        /// <summary>
        /// Null items are rejected first; a number already present makes SortedList.Add throw
        /// ArgumentException, so each number holds at most one item.
        /// </summary>
        internal void Register(int number, T item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            _prop.Add(number, item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _prop.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }

    public class ModuleLicense
    {
        #region Constructor and fields

        private LicenseDescriptor _mlDscr;
        private int _mlKey;
        private bool _mlValid;

        /// <summary>
        /// The module key is captured once here; RefreshLicense can replace the descriptor but
        /// never changes Number.
        /// </summary>
        public ModuleLicense(LicenseDescriptor license, ModuleDescriptor module, int options)
        {
            if (license == null)
                throw new ArgumentNullException("license");

            if (module == null)
                throw new ArgumentNullException("module");

            _mlKey = module.Key;
            _mlDscr = license;
            // Validity starts from the licence's own flag, and the version check after it can only
            // lower it. Example: licence Version 3 with module major 4 gives false, with module
            // major 3 stays true; a licence Version of 0 imposes no cap.
            _mlValid = license.Valid;

            //check versions
            if (_mlValid && license.Version != 0.0M)
                if (module.Version.Major > license.Version)
                    _mlValid = false;
        }

        #endregion

        #region Public

        public int Number
        {
            get { return _mlKey; }
        }

        public LicenseDescriptor Descriptor
        {
            get { return _mlDscr; }
        }

        /// <summary>
        /// Applies the same rules as the constructor to a new descriptor; module is read only for
        /// the version check, and neither argument is checked for null.
        /// </summary>
        public void RefreshLicense(LicenseDescriptor license, ModuleDescriptor module)
        {
            _mlDscr = license;
            _mlValid = license.Valid;

            if (!_mlValid)
                return;

            if (license.Version != 0.0M)
                if (module.Version.Major > license.Version)
                    _mlValid = false;
        }

        /// <summary>
        /// Expiry is re-checked on every read against DateTime.Today, so a licence stays valid
        /// through its expire date and turns false from the next day, even if nothing is refreshed.
        /// </summary>
        public bool Valid
        {
            get
            {
                if (!_mlValid)
                    return _mlValid;

                if (_mlDscr.ExpireDate.HasValue)
                    if (DateTime.Today > _mlDscr.ExpireDate.Value)
                        return false;

                return true;
            }
        }

        /// <summary>
        /// Valid licences show the full-licence text; otherwise more than 60 whole days since
        /// gaSystem.AppDemoBegins gives "Unregistered", and anything up to 60 days gives the demo
        /// text. Example: 61 days gives "Unregistered", 60 gives demo.
        /// </summary>
        public override string ToString()
        {
            if (this.Valid)
                return ResAppText.Text("TXT_LICENSE_FULL");

            if ((DateTime.Now - gaSystem.AppDemoBegins).Days > 60)
                return "Unregistered";

            return ResAppText.Text("TXT_LICENSE_DEMO");
        }

        #endregion
    }
}
