/*
 * Holds a read-only descriptor with a headquarters flag and a version, both fixed when it is
 * constructed.
 */
using System;

using MELDADEX.APP.DB;
using MELDADEX.APP.Common;

namespace MELDADEX.APP.BO
{
  [NumberAttribute(KEY)]
  public class DescriptorRms : ContextDataExtension
  {
    #region Self initialization...

    public const int KEY = 951000000;

    #endregion

    #region Member variables...

		private bool			mHqHouse;

    private Version   mVersion;

    #endregion

    #region Constructor(s)...

    public DescriptorRms(bool hq, string ver)
		{
			mHqHouse = hq;

      // A null or empty version string falls back to 1.0; any other string goes to the Version
      // parser, which throws on a malformed value.
      if (string.IsNullOrEmpty(ver))
        mVersion = new Version(1, 0);
      else
        mVersion = new Version(ver);
		}

    #endregion

    #region Public propreties...

    public bool HQ
		{
			get { return mHqHouse; }
		}

    /// <summary>
    /// Always 0, whatever values the constructor received.
    /// </summary>
    public int Number
    {
      get { return 0; }
    }

    public Version Version
    {
      get { return mVersion; }
    }
    #endregion
  }
}
