namespace MELDADEX.APP.DB
{
    /// <summary>
    /// One printer-settings field: its text, its caption (Name) and its style number.
    /// </summary>
    public class rrPrinterSettingsDat
    {
        public rrPrinterSettingsDat(string text, string name, int style)
        {
            this.Text = text;
            this.Name = name;
            this.Style = style;
        }

        public string Text { get; private set; }
        public string Name { get; set; }
        public int Style { get; private set; }
    }
}
