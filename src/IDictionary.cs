/*
 * Enumerable lookup of entries by integer position or by string, with separate Blank and Zero
 * entries.
 */
#region Using

using System.Collections;
using System.Collections.Generic;

#endregion Using

namespace MELDADEX.APP.BO
{
	public interface IDictionary<T> : IEnumerable
		where T : IDictionaryEntry
	{
		T Blank { get; }
		T Zero { get; }

		T this[int index] { get; }

		T this[string index] { get; }
	}
}
