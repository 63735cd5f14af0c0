/*
 * Manages which application modules are enabled, keeping at most one enabled row per Module
 * number. Init builds rows from module records and sets each row's initial state from the stored
 * id list that GetModules returns, or from the record's own Enabled flag when nothing is stored.
 * Rows read and change their state through GetEnabled and SetEnabled. Save writes the ids of the
 * enabled rows back under the same fixed code.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.ComponentModel;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO
{
    #region Internal Data Object
    
    [Serializable]
    public class recSysAppModule : dorBase
    {
        #region Constructor
        public recSysAppModule()
        {
        }
        public recSysAppModule(int id, int module, string title, string version, bool enabled)
        {
            ID = id;
            Module = module; 
            Title = title;
            Version = version;
            Enabled = enabled;
        }
        #endregion Constructor

        #region Properties
        public int Module { get; set; }
        public string Title { get; set; }
        public string Version { get; set; }
        public bool Enabled { get; set; }
        #endregion Properties
    }

    #endregion Internal Data Object

    public class boSysApplication : boBaseObject
    {
        #region Variables
        private readonly BindingList<borSysAppModule> _rows;
        /// <summary>
        /// Keyed by Module number; holds the one row enabled for each module.
        /// </summary>
        private readonly SortedList<int, borSysAppModule> _enabled;
        #endregion

        #region Constructor  
 
        public boSysApplication(IBusinessContext ctx)
            : base(ctx)
        {
            _rows = new BindingList<borSysAppModule>();
            _enabled = new SortedList<int, borSysAppModule>();
        }

 		public IBindingList List
        {
 			get { return _rows; }
		}
        #endregion Constructor          

        #region Load
        public void Init(recSysAppModule[] apps)
        {
            _rows.Clear();
            _enabled.Clear();
            int[] modules = GetModules(Context);
            
            if(apps != null)
            {
                foreach (recSysAppModule module in apps)
                {
                    borSysAppModule row = new borSysAppModule(this, module);
                    bool enabled = false;
                    
                    // A stored list, even an empty one, overrides the records' own flags;
                    // module.Enabled decides only when GetModules returns null.
                    if (modules != null)
                    {
                        for (int i = 0; i < modules.Length ; i++)
                        {
                            if (row.ID == modules[i])
                            {
                                enabled = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        enabled = module.Enabled;
                    }
                    _rows.Add(row);

                    // 가용한 프로그램 리스트에 등록 
                    if (enabled && !_enabled.ContainsKey(row.Module)) _enabled[row.Module] = row;
                }
            }
        }
        #endregion Load

        #region Save
        public void Save()
        {
            List<string> ids = new List<string>();
            foreach (borSysAppModule row in _enabled.Values)
            {
                ids.Add(row.ID.ToString());
            }
            // The ids are sorted as strings, so ids 3 and 12 are written as "12:3" with Text set
            // to the count "2". GetModules parses the list in any order.
            ids.Sort();
            
            var rec = new recSysAppData();
            rec.Text = ids.Count.ToString();
            rec.Data = String.Join(":", ids.ToArray());
            
            boSysAppData.Update(Context, _code, rec);
        }
        #endregion Save

        #region Support Method
        internal bool GetEnabled(borSysAppModule child)
        {
            borSysAppModule find = null;
            _enabled.TryGetValue(child.Module, out find);
            // A row counts as enabled only if it is the very row registered for its Module, so any
            // other row of the same module reads as disabled.
            if (find == null) return false;
            return find.ID == child.ID;
        }
        internal void SetEnabled(borSysAppModule child, bool value)
        {
            // Disabling removes the module's entry whichever row of that module holds it. Enabling
            // replaces any row already registered for the module.
            if(value == false)
            {
                _enabled.Remove(child.Module);
                return;
            }
            _enabled[child.Module] = child;
        }
        #endregion Support Method

        #region Static
        public static int[] GetModules(IBusinessContext ctx)
        {
            recSysAppData rec = boSysAppData.Get(ctx, _code);
            // Null means there is no stored record, which makes Init fall back to each record's
            // own Enabled flag. Empty Data gives an empty array, and entries that do not parse as
            // integers are skipped.
            if (rec == null) return null;
            List<int> list = new List<int>();
            if (!String.IsNullOrEmpty(rec.Data))
            {
                string[] strs = rec.Data.Split(new char[]{ ':' });
                if (strs != null)
                {
                    foreach (string s in strs)
                    {
                        int n;
                        if (int.TryParse(s, out n)) list.Add(n);
                    }
                }
            }
            return list.ToArray();
        }
        static int _code
        {
            get
            {
                return ObjectNumber.Create(0, 100, 0, 0);
            }
        }
        #endregion Static
    }
} 
