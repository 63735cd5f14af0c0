namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Texts of the user-defined fields; Updated holds until Accept.
    /// </summary>
    public class rrCustomField
    {
        public bool Updated { get; protected set; }

        public void Accept()
        {
            this.Updated = false;
        }
    }
}
