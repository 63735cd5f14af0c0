namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Names of the printer-settings fields.
    /// </summary>
    public static class rhSysPrinterSettings
    {
        public static string FieldSubDescription(int number)
        {
            return "Sub Description " + number.ToString();
        }
    }
}
