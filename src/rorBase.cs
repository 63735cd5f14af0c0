/*
 * Supplies helpers that turn null into an empty string or zero, so values read from nullable
 * fields can be used directly.
 */
using System;

namespace MELDADEX.APP.BO
{
	public abstract class rorBase
	{
		protected rorBase()
		{
		}

		protected string NotNull(string value)
		{
			return value == null ? String.Empty : value;
		}

		protected decimal NotNull(decimal? value)
		{
			return value == null ? decimal.Zero : value.Value;
		}

		protected double NotNull(double? value)
		{
			return value == null ? 0.0 : value.Value;
		}

		protected int NotNull(int? value)
		{
			return value == null ? 0 : value.Value;
		}
	}	
}
