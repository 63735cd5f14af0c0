namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Translated names; Updated holds until Accept.
    /// </summary>
    public class rrMultiLanguge
    {
        public bool Updated { get; protected set; }

        public void Accept()
        {
            this.Updated = false;
        }
    }
}
