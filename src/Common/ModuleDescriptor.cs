using System;

namespace MELDADEX.APP.Common
{
    /// <summary>
    /// A program module: its number, under which it is registered and licensed, and its version.
    /// </summary>
    public class ModuleDescriptor
    {
        #region Constructor

        public ModuleDescriptor(int number, Version version)
        {
            if (version == null)
                throw new ArgumentNullException("version");

            this.Number = number;
            this.Version = version;
        }

        #endregion

        #region Properties

        public int Number { get; private set; }

        /// <summary>
        /// The licence key of the module is its number, so both registrations agree.
        /// </summary>
        public int Key
        {
            get { return this.Number; }
        }

        public Version Version { get; private set; }

        #endregion
    }
}
