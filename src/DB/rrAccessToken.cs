namespace MELDADEX.APP.DB
{
    /// <summary>
    /// An access request that the access manager can deny.
    /// </summary>
    public class rrAccessToken
    {
        public bool Denied { get; private set; }

        public void Deny()
        {
            this.Denied = true;
        }
    }
}
