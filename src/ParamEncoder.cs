/*
 * Packs a record key and an integer parameter into "param:key" strings and unpacks them again, and
 * turns plain keys into int or Guid values. Encoding writes the parameter first, and both
 * DecodeKey with out values and EvaluateKey read it back from the text before the first ':'.
 */
using System;

using MELDADEX.APP.Common;

namespace MELDADEX.APP.BO
{
    /// <summary>
    /// A helper class used to encode a key value with a ParamAction value.  The ParamAction
    /// is used by the UI to control the activation of the record.
    /// </summary>
    public static class ParamEncoder
    {
        public const char TOKEN = ':';
        public const string VIEW = "V";
        public const string EDIT = "E";

        public static string EncodeKey(object ID)
        {
            // A boxed int zero encodes as null, so zero and missing keys look the same to the
            // decoders; DecodeKey maps null back to 0.
            if ((ID is Int32) && ((int)ID == 0)) return null;
            return ID.ToString();
        }

        public static string EncodeKey(string key, bool mode)
        {
            // True maps to parameter 0 and false to 1, so key "42" with true gives "0:42".
            return EncodeKey(key, (mode == true) ? 0 : 1);
        }

        public static string EncodeKey(string key, int param)
        {
            // The parameter comes before the key: key "42" with param 1 gives "1:42".
            return String.Format("{1}:{0}", key, param);
        }

        public static string EncodeKey(object ID, int param)
        {
            return String.Format("{1}:{0}", ID, param);
        }

        public static int DecodeKey(string key)
        {
            if (String.IsNullOrEmpty(key)) return 0;

            int ID;

            // Non-numeric text such as a Guid throws here; DecodeKeyIDOrSyncGuid accepts those
            // keys.
            if (Int32.TryParse(key, out ID) == false)
                throw new ArgumentException(ResAppText.Text("ERR_INVALID_KEY"));

            return ID;
        }

        public static object DecodeKeyIDOrSyncGuid(string key)
        {
            if (String.IsNullOrEmpty(key)) return 0;

            int ID;

            // Integers win over Guids, so the result is either a boxed int or a Guid.
            if (Int32.TryParse(key, out ID) == false)
            {
                Guid syncGUID;

                if (Guid.TryParse(key, out syncGUID) == false)
                    throw new ArgumentException(ResAppText.Text("ERR_INVALID_KEY"));

                return syncGUID;
            }
            else
            {
                return ID;
            }
        }

        public static bool DecodeKey(string key, out int ID, out int param)
        {
            ID = 0;
            param = 0;

            if (String.IsNullOrEmpty(key)) return false;

            string[] str = key.Split(TOKEN);

            // The key needs exactly two parts, both integers: "1:42" yields param 1 and ID 42. A
            // non-empty malformed key throws rather than returning false.
            if (str != null && str.Length == 2 && Int32.TryParse(str[0], out param) && Int32.TryParse(str[1], out ID))
                return true;

            throw new ArgumentException(ResAppText.Text("ERR_INVALID_KEY"));
        }

        public static int? EvaluateKey(string text, out string key)
        {
            key = text;
            if (String.IsNullOrEmpty(text)) return null;
            // Without ':' it returns null and key stays the whole text; "0:abc" returns 0 with key
            // "abc". A non-numeric prefix makes Int32.Parse throw.
            int index = text.IndexOf(TOKEN);
            if (index < 0) return null;
            key = text.Substring(index + 1);
            return Int32.Parse(text.Substring(0, index));
        }
    }
}
