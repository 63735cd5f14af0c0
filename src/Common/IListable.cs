namespace MELDADEX.APP.Common
{
    /// <summary>
    /// Marks an entry that can be shown in a list.
    /// </summary>
    public interface IListable
    {
    }
}
