/*
 * Builds an editable grid of logins, each with one role row per application. Init must run before
 * Load. It stores the login and application arrays and loads the application roles, which rows
 * reach through Roles. Load collects the existing login-role records by login ID. It then creates
 * a boaSysLoginRole for every login and adds one child per application.
 */
using System.Collections.Generic;
using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO
{
	public class boSysLoginRole : boListEditParent<boaSysLoginRole, recSysLoginRole, borSysLoginRole, dorSysLoginRole, aoSysLoginRole>
	{
		private recSysAppRole[] _apps;
		private recSysLoginRole[] _login;
		private loSysAppRole _roles;

		public boSysLoginRole(IBusinessContext ctx) : base(ctx)
		{
			_roles = new loSysAppRole(this.Context);
		}

		#region Property

		public loSysAppRole Roles
		{
			get { return _roles; }
		}

		#endregion

		#region Init

		public void Init(recSysAppRole[] apps, recSysLoginRole[] logins)
		{
			_apps = apps;
			_login = logins;
			_roles.Load();
		}

		#endregion

		#region implement abstract

		protected override rrTable GetTable()
		{
			return TableSchema.Blank("MELDADEX_LoginRole", "ID", "Code");
		}

		public override void Load(int page)
		{
			_list.Clear();
			// Without Init, or when either array is null, the grid stays empty.
			if (_login == null || _apps == null) return;

			Dictionary<string, dorSysLoginRole> cache = new Dictionary<string, dorSysLoginRole>();

			dorSysLoginRole[] dors = (dorSysLoginRole[]) this.GetList(null, 0, null);
			if (dors != null)
			{
				foreach (dorSysLoginRole dor in dors)
				{
					// Keyed by LoginID as text. A later record with the same LoginID replaces an
					// earlier one, so each login keeps one record.
					cache[string.Format("{0}", dor.LoginID)] = dor;
				}
			}

			foreach (recSysLoginRole rec in _login)
			{
				boaSysLoginRole bor = this.CreateRec(rec);

				foreach (recSysAppRole app in _apps)
				{
					dorSysLoginRole dor;
					// The lookup uses only the login ID, so all application rows of a login share
					// one record. For example, login 7 with three applications and no stored
					// record gets one New record, cached on the first pass and reused for the
					// other two children.
					cache.TryGetValue(string.Format("{0}", rec.ID), out dor);
					if (dor == null)
					{
						dor = new dorSysLoginRole();
						dor.RecState = DataRecState.New;
						dor.LoginID = rec.ID;
						cache[string.Format("{0}", rec.ID)] = dor;
					}

					this.AddRolesChild(bor, dor, app);
				}
				_list.Add(bor);
			}
		}

		protected override dolRecord<recSysLoginRole, dorSysLoginRole> SelectRec(int ID, string param)
		{
			return null;
		}

		protected override boaSysLoginRole CreateRec(recSysLoginRole dor)
		{
			return new boaSysLoginRole(this, dor, new ListRecordParentProxy<borSysLoginRole>(this.ChildReqHandler));
		}

		protected override void ResetChildren(boaSysLoginRole bor)
		{
			bor.Roles.Clear();
		}

		protected override borSysLoginRole AddChildRec(boaSysLoginRole bor, dorSysLoginRole dor)
		{
			return null;
		}

		protected override int GetParentKey(dorSysLoginRole dor)
		{
			return dor.LoginID;
		}

		#endregion

		private borSysLoginRole AddRolesChild(boaSysLoginRole boa, dorSysLoginRole dor, recSysAppRole rec)
		{
			return boa.Roles.AddRec(dor, rec);
		}
	}
}
