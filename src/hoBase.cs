/*
 * Declares an abstract class that adds nothing to bcoBase except a constructor passing the context
 * through.
 */
using MELDADEX.APP.Common;

namespace MELDADEX.APP.BO
{
  /// <summary>
  /// нестандартный тип данных
  /// </summary>
	public abstract class hoBase : bcoBase
	{
    #region Constructor and fields

    public hoBase(IBusinessContext ctx)
      : base(ctx) { }

    #endregion
	}
}
