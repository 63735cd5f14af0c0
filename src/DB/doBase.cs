namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Base data-access object. A cacheable one is handed on to the data command manager when its
    /// session closes.
    /// </summary>
    public abstract class doBase
    {
        public virtual bool Cacheable
        {
            get { return false; }
        }
    }
}
