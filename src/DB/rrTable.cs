/*
 * Describes a table by its name, key field and code field, with an index list that does not exist
 * until it is first enabled.
 */
using System.Collections.Generic;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// The schema of a table: its name, key and code fields, and, once enabled, its indexes.
    /// </summary>
    public class rrTable
    {
        #region Constructor and fields

        /// <summary>
        /// Null means indexes are not enabled. HasIndexes and Indexes depend on null versus
        /// non-null, not on how many entries the list holds.
        /// </summary>
        private List<rrTableIndex> _indexes;

        public rrTable(string name, string keyField, string codeField)
        {
            this.Name = name;
            this.KeyField = keyField;
            this.CodeField = codeField;
        }

        #endregion

        #region Properties

        public string Name { get; private set; }

        public string KeyField { get; private set; }

        public string CodeField { get; private set; }

        public bool HasIndexes
        {
            get { return _indexes != null; }
        }

        public rrTableIndex[] Indexes
        {
            // Builds a new array on each call, so changing it leaves the schema as it was. It is
            // null when indexes were never enabled and empty when they were enabled but none was
            // added.
            get { return (_indexes == null) ? null : _indexes.ToArray(); }
        }

        #endregion

        #region Methods

        public void EnableIndexes()
        {
            if (_indexes == null)
                _indexes = new List<rrTableIndex>();
        }

        public void AddIndex(rrTableIndex index)
        {
            // Lets AddIndex work without a prior EnableIndexes call.
            EnableIndexes();
            _indexes.Add(index);
        }

        #endregion
    }
}
