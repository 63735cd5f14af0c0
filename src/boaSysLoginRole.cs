/*
 * Models one login in the role grid (boaSysLoginRole), the list of its per-application role rows
 * (bocSysLoginRole), and each row (borSysLoginRole). A row reaches the shared application-role
 * lookup by walking up through its list and login to boSysLoginRole. Edits flow back along the
 * same path. A row's Update calls its list's Update, which invokes the proxy supplied by the
 * owning boSysLoginRole with the row and 1.
 */
using System;
using System.ComponentModel;
using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO
{
	public class boaSysLoginRole : borBase<recSysLoginRole>
	{
		private boSysLoginRole m_parent;
		private bocSysLoginRole _roles;

		internal boaSysLoginRole(boSysLoginRole parent, recSysLoginRole record, ListRecordParentProxy<borSysLoginRole> proxy)
		{
			if (parent == null)
				throw new ArgumentNullException("parent");
			if (record == null)
				throw new ArgumentNullException("record");

			this.m_parent = parent;
			this._roles = new bocSysLoginRole(this, proxy);
			this.RecordInit(record);
		}

		#region private members

		internal boSysLoginRole Parent
		{
			get { return m_parent; }
		}

		#endregion

		#region implement abstract

		/// <summary>
		/// The login's record list is the parent grid's List.
		/// </summary>
		protected override IBindingList RecordList
		{
			get { return m_parent.List; }
		}

		#endregion

		#region Property

		public bocSysLoginRole Roles
		{
			get { return _roles; }
		}

		public override int ID
		{
			get { return REC.ID; }
		}

		public string Code
		{
			get { return REC.Code; }
		}

		public string Name
		{
			get { return REC.Name; }
		}

		#endregion
	}

	public class bocSysLoginRole : BindingList<borSysLoginRole>
	{
		private boaSysLoginRole _parent;
		private ListRecordParentProxy<borSysLoginRole> _proxy;

		internal bocSysLoginRole(boaSysLoginRole parent, ListRecordParentProxy<borSysLoginRole> proxy)
		{
			if (parent == null)
				throw new ArgumentNullException("parent");
			if (proxy == null)
				throw new ArgumentNullException("proxy");

			this._parent = parent;
			this._proxy = proxy;
		}

		#region Property

		public boaSysLoginRole Login
		{
			get { return this._parent; }
		}

		#endregion

		#region methods

		public void Update(borSysLoginRole bor)
		{
			this._proxy.Invoke(bor, 1);
		}

		public virtual borSysLoginRole AddRec(dorSysLoginRole dor, recSysAppRole app)
		{
			// The application may be null; a null dor makes the borSysLoginRole constructor throw.
			borSysLoginRole bor = new borSysLoginRole(this, dor, app);
			this.Add(bor);
			return bor;
		}

		#endregion
	}

	public class borSysLoginRole : borBase<dorSysLoginRole>, IRecordUpdate
	{
		private bocSysLoginRole m_parent;
		private recSysAppRole _app;

		private lorSysAppRole _managerRole;

		private const int FLD_MANAGER = 0;

		internal borSysLoginRole(bocSysLoginRole parent, dorSysLoginRole record, recSysAppRole app)
		{
			if (parent == null)
				throw new ArgumentNullException("parent");
			if (record == null)
				throw new ArgumentNullException("record");

			this.m_parent = parent;
			this._app = app;
			this.RecordInit(record);
		}

		#region private members

		private loSysAppRole AppRoles
		{
			// Reaches the application roles loaded by boSysLoginRole.Init through the row list and
			// its login.
			get { return m_parent.Login.Parent.Roles; }
		}

		#endregion

		#region implement abstract

		protected override void RecordBuild()
		{
			// With no cached manager role there is nothing to rebuild; otherwise the cache is
			// cleared once the record's ManagerRoleId is 0.
			if (_managerRole == null)
				return;
			if (REC.ManagerRoleId == 0)
				_managerRole = null;
		}

		/// <summary>
		/// Rows report their own bocSysLoginRole as their record list, not the grid.
		/// </summary>
		protected override IBindingList RecordList
		{
			get { return m_parent; }
		}

		#endregion

		#region Property

		public override int ID
		{
			get { return REC.ID; }
		}

		public string Name
		{
			// Shown name comes from the application, not the record, and is null when no
			// application was given.
			get
			{
				if (_app == null) return null;
				return _app.Name;
			}
		}

		#endregion

		#region interface methods

		//
		// IRecordUpdate members
		//
		public void Update()
		{
			m_parent.Update(this);
		}

		#endregion
	}
}
