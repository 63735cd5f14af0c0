/*
 * Holds label printer settings stored as system application data under the fixed number KEY. Load
 * replaces the bindable row list with one settings entry per record returned by aoSysAppData for
 * that key. The Custom helpers look up captions in a separate settings object by names such as
 * "CustomText1". bomLabelPrinterSetting builds fixed lists of setting entries.
 */
using System.Linq;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Data;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO
{
    [Number(KEY)]  
    public class LabelPrinterSettings : bdoBase
    {
        #region Variables
        public const int KEY = 101113051;
        private rrPrinterSettings _values;
        /// <summary>
        /// Exposed through List as an IBindingList, so bound views see the rows that Load clears
        /// and adds.
        /// </summary>
        private readonly BindingList<rrPrinterSettingsDat> _rows;
        #endregion Variables

        #region Constructor  
 
        public LabelPrinterSettings(IBusinessContext ctx)
            : base(ctx)
        {
            _values = new rrPrinterSettings();

            _rows = new BindingList<rrPrinterSettingsDat>();
        }
        
        #endregion Constructor          
       
        #region Properties

        public IBindingList List
        {
            get
            {
                return _rows;
            }
        }

        #endregion Properties

		#region Load 
		
		public override void Load()
		{
            _rows.Clear();

            // The result is cast to recSysAppData[] and iterated directly, so the Select must
            // return an array; a null result would throw at the foreach.
            recSysAppData[] list = (recSysAppData[])Context.Proxy.Select(Context, typeof(aoSysAppData), null, null, ParamEncoder.EncodeKey(KEY), null);
            
            foreach(recSysAppData rec in list)
            {
                rrPrinterSettingsDat setting = new rrPrinterSettingsDat(rec.Text, rec.Data, rec.Style);
                _rows.Add(setting);
            }
		}
		
        #endregion Load

        #region Support Method

        public string CustomText(int number)
        {
            return _values.GetCaption("CustomText" + number.ToString());
        }
        public string CustomNumber(int number)
        {
            return _values.GetCaption("CustomNumber" + number.ToString());
        }
        public string CustomDate(int number)
        {
            return _values.GetCaption("CustomDate" + number.ToString());
        }
        
        #endregion Support Method
    }

    public class bomLabelPrinterSetting
    {
        public static rrPrinterSettingsDat[] GetPrinterSettings(int id)
        {
            List<rrPrinterSettingsDat> list = new List<rrPrinterSettingsDat>();
            return list.ToArray();
        }
        public static rrPrinterSettingsDat[] GetCustomFieldsItem()
        {
            List<rrPrinterSettingsDat> list = new List<rrPrinterSettingsDat>();
            // Styles are offset from this base. With i running from 1 to 3, the entries are
            // SubDescription1, SubDescription2 and SubDescription3 with styles 16, 17 and 18.
            int c = 15;
            for (int i = 1; i <= 3 ; i++)
            {
                list.Add(new rrPrinterSettingsDat("SubDescription" + i.ToString(), rhSysPrinterSettings.FieldSubDescription(i), c + i));
            }
            
            return list.ToArray();
        }
    }
}
