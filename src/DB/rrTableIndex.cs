/*
 * Holds one index of a table schema as values fixed by the constructor: its name, its column and
 * whether it is the primary one.
 */
namespace MELDADEX.APP.DB
{
    /// <summary>
    /// One index of a table schema.
    /// </summary>
    public class rrTableIndex
    {
        public rrTableIndex(string name, string column, bool primary)
        {
            this.Name = name;
            this.Column = column;
            this.Primary = primary;
        }

        public string Name { get; private set; }
        public string Column { get; private set; }
        public bool Primary { get; private set; }
    }
}
