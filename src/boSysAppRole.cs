/*
 * Edits application roles as a two-level list: boSysAppRole holds one boaSysAppRole per
 * application record, and each of those holds a bocSysAppRole collection of borSysAppRole rows.
 * The list-edit base drives the flow. The overrides here supply the blank table, fetch the role
 * records, create the rows and group each role under its application by AppID. Role rows validate
 * their Code before an update and pass update, delete and resync to their collection.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.ComponentModel;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;
using MELDADEX.APP.BO;

namespace MELDADEX.APP.BO
{
    #region Internal Data Object
    /// <summary>
    /// Plain data record for one application; ID comes from dorBase, and Name is the only field
    /// added here.
    /// </summary>
    [Serializable]
    public class recSysAppRole : dorBase
    {
        #region Constructor
        public recSysAppRole()
        {
        }
        public recSysAppRole(int id, string name)
        {
            ID = id;
            Name = name;
        }
        #endregion Constructor

        #region Properties
        public string Name { get; set; }
        #endregion Properties
    }
    #endregion Internal Data Object

    public class boSysAppRole : boListEditParent<
        boaSysAppRole, recSysAppRole, borSysAppRole, dorSysAppRole, aoSysAppRole>
    {
        #region Variables
        /// <summary>
        /// Application records handed in by Init; they are used as the parent records only when
        /// SelectRec runs with ID 0.
        /// </summary>
        private recSysAppRole[] _applications;
        #endregion Variables
        
        #region Constructor
        public boSysAppRole(IBusinessContext ctx) : base(ctx)
        {
        }
        public void Init(recSysAppRole[] apps)
        {
            _applications = apps;
        }
        #endregion Constructor

        #region Overriden for List Edit
        protected override rrTable GetTable()
        {
            // Describes the edited table MELDADEX_ApplicationRole, with ID as its key column.
            return MELDADEX.APP.DB.TableSchema.Blank("MELDADEX_ApplicationRole", "ID", null);
        }
        protected override dolRecord<recSysAppRole, dorSysAppRole> SelectRec(int ID, string param)
        {
            // Roles are always fetched for the given ID and param. Application records are
            // supplied only for ID 0, so Init must be called before that load, or the record set
            // receives null for them.
            dorSysAppRole[] roles = (dorSysAppRole[])GetList(null, ID, param);
            var recs = (ID == 0) ? _applications : null;
            return new dolRecord<recSysAppRole, dorSysAppRole>(recs, roles);
        }
        protected override boaSysAppRole CreateRec(recSysAppRole dor)
        {
            // Each application row gets a proxy over ChildReqHandler, which it passes on to its
            // role collection.
            return new boaSysAppRole(this, dor, new ListRecordParentProxy<borSysAppRole>(ChildReqHandler));
        }
        protected override void ResetChildren(boaSysAppRole bor)
        {
            bor.Roles.Clear();
        }
        protected override borSysAppRole AddChildRec(boaSysAppRole bor, dorSysAppRole dor)
        {
            return bor.Roles.AddRec(dor);
        }
        protected override int GetParentKey(dorSysAppRole dor)
        {
            // A role's parent key is its AppID, which matches the ID of an application row.
            return dor.AppID;
        }
        #endregion Overriden for List Edit
    }
    
    public class boaSysAppRole : borBase<recSysAppRole>
    {
        #region Variables
        private boSysAppRole _parent;
        private bocSysAppRole _roles;
        #endregion Variables

        #region Constructor
        internal boaSysAppRole(boSysAppRole parent, recSysAppRole record,
            ListRecordParentProxy<borSysAppRole> proxy)
        {
			if (parent == null) throw new System.ArgumentNullException("parent");
            if (record == null) throw new System.ArgumentNullException("record");
            _parent = parent;
            _roles = new bocSysAppRole(this, proxy);
            RecordInit(record);
        }
        #endregion Constructor
        
        #region Properties
        internal boSysAppRole Parent
        {
            get { return _parent; }
        }

		/// <summary>
		/// The binding list this application row belongs to is the parent's List.
		/// </summary>
		protected override System.ComponentModel.IBindingList RecordList
		{
			get { return _parent.List; }
		}

        public bocSysAppRole Roles
        {
            get { return _roles; }
        }
        public override int ID
        {
            get { return this.REC.ID; }
        }
        public string Name
        {
            get { return this.REC.Name; }
        }
        #endregion Properties
	}

    public class bocSysAppRole : boListEditChild<borSysAppRole, dorSysAppRole>
    {
        #region Variables
        private boaSysAppRole _parent;
        #endregion Variables
        
        #region Constructor
        internal bocSysAppRole(boaSysAppRole parent, ListRecordParentProxy<borSysAppRole> proxy) : base(proxy)
        {
            if (parent == null) throw new System.ArgumentNullException("parent");
            _parent = parent;
        }
        #endregion Constructor

        #region Properties
        public boaSysAppRole Application
        {
            get
            {
                return _parent;
            }
        }
        #endregion Properties

        /// <summary>
        /// Rows are created with this collection as their parent, which gives each role access to
        /// its application.
        /// </summary>
        protected override borSysAppRole CreateRec(dorSysAppRole dor)
        {
            return new borSysAppRole(this, dor);            
        }
    }
    
    public class borSysAppRole : borBase<dorSysAppRole>, IRecordDelete, IRecordUpdate, IRecordResync
    {
        #region Variables
        private bocSysAppRole _parent;
        #endregion Variables
        
        #region Constructor
        internal borSysAppRole(bocSysAppRole parent, dorSysAppRole rec)
        {
            if (parent == null) throw new System.ArgumentNullException("parent");
            _parent = parent;
            // A null record means a new role. A new record is created with the owning
            // application's ID as AppID and is marked Created.
            if (rec == null)
            {
                rec = new dorSysAppRole();
                rec.AppID = parent.Application.ID;
                rec.RecState = DataRecState.Created;
            }
            RecordInit(rec);
        }
        #endregion Constructor

        #region Properties
        public boaSysAppRole Application
        {
            get
            {
                return _parent.Application;
            }
        }
		/// <summary>
		/// The collection itself is the binding list that a role row belongs to.
		/// </summary>
		protected override System.ComponentModel.IBindingList RecordList
		{
			get { return _parent; }
		}
        public override int ID
        {
            get { return REC.ID; }
        }
        public string Code
        {
            get
            {
                return REC.Code;
            }
            set
            {
                REC.Code = value; RegisterChange(1, "Code");
            }
        }

        public string Name
        {
            get
            {
                return REC.Name;
            }
            set { REC.Name = value; RegisterChange("Name"); }
        }

        public bool Inactive
        {
            get
            {
                return REC.Inactive;
            }
            set { REC.Inactive = value; RegisterChange("Inactive"); }
        }

        public string[] Privileges
        {
            get
            {
                // Privileges are stored as one hyphen-joined string: {"READ","EDIT"} becomes
                // "READ-EDIT" and splits back into two entries, so a privilege name containing '-'
                // would not survive the round trip. A null or empty stored string reads as null
                // rather than as an empty array.
                if (String.IsNullOrEmpty(REC.Privileges)) return null;
                return REC.Privileges.Split('-');
            }
            set
            {
                // A null array and an empty array are both stored as null, so both read back as
                // null.
                if (value == null || value.Length == 0)
                    REC.Privileges = null;
                else
                    REC.Privileges = String.Join("-", value);
                RegisterChange("Privileges");
            }
        }
        #endregion Properties

        protected override void RecordBeforeUpdate()
        {
            // Runs before an update and rejects a blank Code with a validation error; no other
            // field is checked here.
            if (String.IsNullOrEmpty(REC.Code)) 
            {
                throw new ValidationException(ResAppText.ValueNotBlank("Code"));
            }
        }
        /// <summary>
        /// Update, Delete and Resync hand this row to its collection, which carries out the
        /// operation.
        /// </summary>
        public void Update()
        {
            _parent.Update(this);
        }
        public void Delete()
        {
            _parent.Delete(this);
        }
        public bool Resync()
        {
            return _parent.Resync(this);
        }
    }
}
