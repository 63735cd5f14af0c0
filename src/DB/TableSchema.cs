namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Makes table schemas.
    /// </summary>
    public static class TableSchema
    {
        /// <summary>
        /// A schema with only its name, key field and code field.
        /// </summary>
        public static rrTable Blank(string tableName, string keyField, string codeField)
        {
            return new rrTable(tableName, keyField, codeField);
        }
    }
}
