/*
 * Looks up message texts in a fixed dictionary. A missing or null key is returned as it is. The
 * params overload passes the text it finds to String.Format.
 */
using System;
using System.Collections.Generic;

namespace MELDADEX.APP.Common
{
    /// <summary>
    /// The program's message texts by key. An unknown key reads as itself.
    /// </summary>
    public static class ResAppText
    {
        #region Texts

        private static readonly Dictionary<string, string> _texts = new Dictionary<string, string>
        {
            { "TXT_LICENSE_FULL", "Licensed" },
            { "TXT_LICENSE_DEMO", "Demo" },
            { "TXT_LIST_ZERO", "(none)" },
            { "TXT_VALUE_NOT_BLANK", "{0} must not be blank." },
            { "ERR_CREATE_OBJECT", "Cannot create the action object {0}." },
            { "ERR_INVALID_KEY", "Invalid key." },
            { "ERR_INVALID_REQUEST", "Invalid request." },
        };

        #endregion

        #region Public

        public static string Text(string key)
        {
            string text;

            if (key != null && _texts.TryGetValue(key, out text))
                return text;

            return key;
        }

        /// <summary>
        /// An unknown key becomes the format string itself. A null key gives String.Format a null
        /// format, which throws ArgumentNullException.
        /// </summary>
        public static string Text(string key, params object[] args)
        {
            return String.Format(Text(key), args);
        }

        /// <summary>
        /// For example, ValueNotBlank("Name") gives "Name must not be blank."
        /// </summary>
        public static string ValueNotBlank(string field)
        {
            return Text("TXT_VALUE_NOT_BLANK", field);
        }

        #endregion
    }
}
