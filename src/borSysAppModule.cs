/*
 * Wraps one module record as a bindable row. Its read-only fields come from the record, while its
 * Enabled state lives in the owning boSysApplication. Setting Enabled updates the parent's
 * per-module map and then registers the change.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Security.AccessControl;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO
{
    public class borSysAppModule : borBase<recSysAppModule>
    {
        #region Variables
        private boSysApplication _parent;
        #endregion Variables

        #region Constructor
        internal borSysAppModule(boSysApplication parent, recSysAppModule rec)
        {
			if (parent == null) throw new System.ArgumentNullException("parent");
            if (rec == null) throw new System.ArgumentNullException("record");
            _parent = parent;
            RecordInit(rec);
        }
        #endregion Constructor
        
        #region Properties
        public override int ID
        {
            get { return this.REC.ID; }
        }
        public string Title
        {
            get { return this.REC.Title; }
        }
        public string Version
        {
            get { return this.REC.Version; }
        }
        public bool Enabled
        {
            get
            {
                return _parent.GetEnabled(this);
            }
            // Enabling this row replaces any other row of the same Module in the parent, so
            // afterwards at most one of them reads true.
            set
            {
                _parent.SetEnabled(this, value);
                RegisterChange("Enabled");
            }
        }
        /// <summary>
        /// Rows that share a Module value exclude each other, and Module is the key of the parent's
        /// enabled map.
        /// </summary>
        internal int Module
        {
            get
            {
                return this.REC.Module;
            }
        }
        #endregion Properties
    }
} 
