using System;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Base data record: its state and up to 32 change bits.
    /// </summary>
    [Serializable]
    public abstract class dorObject
    {
        #region Fields

        private int _changes;

        #endregion

        #region Properties

        public DataRecState RecState { get; set; }

        #endregion

        #region Change tracking

        public void RegisterChange(int bit)
        {
            if (bit < 0 || bit >= 32)
                return;

            _changes |= 1 << bit;
        }

        /// <summary>
        /// True while a change bit is set, and for a record still to be created, added, updated or
        /// deleted in storage.
        /// </summary>
        public bool HasChanges()
        {
            switch (this.RecState)
            {
                case DataRecState.Created:
                case DataRecState.Added:
                case DataRecState.Updated:
                case DataRecState.Deleted:
                    return true;
            }

            return _changes != 0;
        }

        /// <summary>
        /// Clears the change bits; a new, added or updated record now counts as stored.
        /// </summary>
        public void AcceptChanges()
        {
            _changes = 0;

            switch (this.RecState)
            {
                case DataRecState.New:
                case DataRecState.Created:
                case DataRecState.Added:
                case DataRecState.Updated:
                    this.RecState = DataRecState.Unchanged;
                    break;
            }
        }

        public void ResetChanges(DataRecState state)
        {
            _changes = 0;
            this.RecState = state;
        }

        /// <summary>
        /// A field-by-field copy (MemberwiseClone): reference fields point at the same objects.
        /// </summary>
        public virtual dorObject Clone()
        {
            return (dorObject)this.MemberwiseClone();
        }

        #endregion
    }
}
