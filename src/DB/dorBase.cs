/*
 * Gives data records an integer ID and an ordering by that ID for sorting.
 */
using System;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Data record with an integer ID.
    /// </summary>
    [Serializable]
    public abstract class dorBase : dorObject
    {
        #region Properties

        public int ID { get; set; }

        #endregion

        #region Static

        public static int Compare(dorBase x, dorBase y)
        {
            // Null sorts before any record: Compare(null, r) is -1 and Compare(null, null) is 0.
            // Otherwise the IDs decide, so IDs 3 and 7 give a negative result.
            if (x == null) return (y == null) ? 0 : -1;
            if (y == null) return 1;

            return x.ID.CompareTo(y.ID);
        }

        #endregion
    }
}
