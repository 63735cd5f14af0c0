namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Captions of the printer-settings fields. No caption is stored, so a field's caption is its
    /// own name.
    /// </summary>
    public class rrPrinterSettings
    {
        public bool Updated { get; protected set; }

        public string GetCaption(string field)
        {
            return field;
        }
    }
}
