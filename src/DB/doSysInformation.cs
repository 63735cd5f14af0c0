using System;
using System.Globalization;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// What the database itself tells.
    /// </summary>
    public class doSysInformation : doBase
    {
        /// <summary>
        /// The database's current date and time; an engine that answers with text gives it in the
        /// ISO form.
        /// </summary>
        public static DateTime GetCurrentDate(SqlDatabaseScope scope)
        {
            object value = scope.Scalar("SELECT CURRENT_TIMESTAMP");

            if (value is DateTime)
                return (DateTime)value;

            return DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }
    }
}
