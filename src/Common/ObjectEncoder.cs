using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using MELDADEX.APP.DB;

namespace MELDADEX.APP.Common
{
    /// <summary>
    /// Copies and encodes objects that travel to the action objects.
    /// </summary>
    public static class ObjectEncoder
    {
        #region Public

        /// <summary>
        /// A deep copy of a record or an array of records. Other objects that can clone themselves
        /// are cloned; anything else (strings, numbers) is returned as it is.
        /// </summary>
        public static object Clone(object value)
        {
            if (value == null)
                return null;

            Array array = value as Array;

            if (array != null)
            {
                Array copy = (Array)array.Clone();

                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Clone(array.GetValue(i)), i);

                return copy;
            }

            dorObject rec = value as dorObject;

            if (rec != null)
                return rec.Clone();

            ICloneable cloneable = value as ICloneable;

            if (cloneable != null)
                return cloneable.Clone();

            return value;
        }

        /// <summary>
        /// The XML text of an object, with the root name its XmlRoot gives.
        /// </summary>
        public static string ToString(object value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            XmlSerializer serializer = new XmlSerializer(value.GetType());
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;

            StringBuilder text = new StringBuilder();

            using (XmlWriter writer = XmlWriter.Create(new StringWriter(text), settings))
            {
                serializer.Serialize(writer, value);
            }

            return text.ToString();
        }

        #endregion
    }
}
