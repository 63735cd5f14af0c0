/*
 * Keeps one printer's name, height and width, loaded from and saved to system application data
 * under a numeric id. Load(int) selects the records for the id through aoSysAppData, parses each
 * record's Data as XML and reads the three values by element name. Save encodes the current values
 * through rrPrinterXml and posts them under the same id, so Load(int) must run first to set that
 * id. A separate bindable row list wraps field descriptors and is filled by Load(string, fields).
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Data;
using System.Xml;
using System.Xml.Serialization;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO
{
    public class boPrinterSettings : boBaseContainer
    {
        #region Variables

        private readonly BindingList<horPrinterSettings> _rows;
        /// <summary>
        /// These public fields back the read-only properties and are written by Load(int); Encode
        /// reads them back through those properties.
        /// </summary>
        public string _PrinterName;
        public string _Height;
        public string _Width;
        private rrMultiLanguge _names;
        private rrPrinterSettings _values;
        private int _id;
        private string _name;

        #endregion Variables

        #region Properties
        public string PrinterName
        {
            get
            {
                return _PrinterName;
            }
        }
        public string Height
        {
            get
            {
                return _Height;
            }
        }
        public string Width
        {
            get
            {
                return _Width;
            }
        }
        public IBindingList List
        {
            get
            {
                return _rows;
            }
        }
        public int ID
        {
            get
            {
                return _id;
            }
        }
        #endregion Properties

		#region Load 
		
		public void Load()
		{
		}
		
		#endregion Load 
		
        #region Constructor  
 
        public boPrinterSettings(IBusinessContext ctx)
            : base(ctx)
        {
            _rows = new BindingList<horPrinterSettings>();

            _names = new rrMultiLanguge();

            _values = new rrPrinterSettings();
        }
        
        public void Load(string name, rrPrinterSettingsDat[] fields)
        {
            _name = name;
            
            _rows.Clear();
            
            // A null array leaves the list empty, and null entries are skipped.
            if(fields != null)
            {
                foreach(rrPrinterSettingsDat field in fields)
                {
                    if(field != null) _rows.Add(new horPrinterSettings(this, field));
                }
            }
        }
        
        #endregion Constructor          
       
        public bool Save()
        {
            // A single record carries the encoded settings with Style 0. It is posted as an array
            // with a null param, which aoSysAppData.Post treats as a list of records to insert.
            List<recSysAppData> list = new List<recSysAppData>();

            recSysAppData sys = new recSysAppData();
            sys.Data = Encode();
            sys.Style = 0;
            list.Add(sys);

             // _id is the id set by the last Load(int), and 0 before any load.
             Context.Proxy.Post(Context, typeof(aoSysAppData), list.ToArray(), ParamEncoder.EncodeKey(_id), null);

            return true;
        }

        public string Encode()
        {
            rrPrinterXml xml = new rrPrinterXml();
            xml.PrinterName = PrinterName;
            xml.Height = Height;
            xml.Width = Width;

            return ObjectEncoder.ToString(xml);
        }

        /// <summary>
        /// When serialized with XmlSerializer, XmlRoot makes the root element PrinterSettings, and
        /// the field names become element names that match the tags Load(int) reads.
        /// </summary>
        [XmlRoot("PrinterSettings")]
        public class rrPrinterXml
        {
            public string PrinterName;
            public string Height;
            public string Width;
        }
        
        private void Post(BindingList<horPrinterSettings> list)
        {
            List<recSysAppData> recs = new List<recSysAppData>();
            foreach (horPrinterSettings row in list)
            {
                recSysAppData rec = new recSysAppData();
                rec.Data = row.Caption;
                rec.Style = row.Style;
                recs.Add(rec);
            }
            Context.Proxy.Post(Context, typeof(aoSysAppData), recs.ToArray(), ParamEncoder.EncodeKey(_id), null);
        }

        public bool HasChanges()
        {
            if (_values.Updated) return true;
            if (_names.Updated) return true;
            return false;
        }

        public void Load(int ID)
        {
            recSysAppData[] list = (recSysAppData[])Context.Proxy.Select(Context, typeof(aoSysAppData), null, null, ParamEncoder.EncodeKey(ID), null);
            
            // Each record overwrites the three values, so when the id has several records the last
            // one wins. A null or empty list leaves the previous values in place.
            if(list != null)
            {
                foreach(recSysAppData rec in list)
                {
                    XmlDocument xd = new XmlDocument();
                    // Clearing the resolver stops LoadXml from fetching external DTDs or entities
                    // referenced by the stored data.
                    xd.XmlResolver = null;
                    xd.LoadXml(rec.Data);
                    _PrinterName = ReadXMLValue(xd, "PrinterName");
                    _Height = ReadXMLValue(xd, "Height");
                    _Width = ReadXMLValue(xd, "Width");

                }
            }
            // The id is set even when no record was found, so a later Save writes under this id.
            _id = ID;
        }
        /// <summary>
        /// Returns the inner text of the first element with the given tag anywhere in the document,
        /// or an empty string when there is none.
        /// </summary>
        public string ReadXMLValue(XmlDocument doc,string elementName)
        {
            doc.LoadXml(doc.InnerXml);
            XmlNodeList nodes = doc.GetElementsByTagName(elementName);
            string result = string.Empty;
            if (nodes.Count > 0)
            {
                result = nodes[0].InnerText;
            }
            else
            {
                result = "";
            }
            return result;
        }
        /// <summary>
        /// Wraps one field descriptor for the row list. ID and Caption both map to the descriptor's
        /// Name and Name maps to its Text, so setting Caption changes the descriptor it holds.
        /// </summary>
        public class horPrinterSettings
        {
            private boPrinterSettings _parent;
            private rrPrinterSettingsDat _field;
            internal horPrinterSettings(boPrinterSettings parent, rrPrinterSettingsDat field)
            {
                if (parent == null) throw new System.ArgumentNullException("parent");
                if (field == null) throw new System.ArgumentNullException("field");
                _parent = parent;
                _field = field;
            }

            internal boPrinterSettings Parent
            {
                get
                {
                    return _parent;
                }
            }

            public string ID
            {
                get
                {
                    return _field.Name;
                }
            }

            public string Name
            {
                get
                {
                    return _field.Text;
                }
            }

            public int Style
            {
                get
                {
                    return _field.Style;
                }
            }

            public string Caption
            {
                get
                {
                    return _field.Name;
                }
                set
                {
                    _field.Name = value;
                }
            }
        }

    }
} 
