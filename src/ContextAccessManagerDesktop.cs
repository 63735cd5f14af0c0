/*
 * Keeps the desktop user's identity after Logon and answers the access checks from three stored
 * values: the user ID, the admin flag and the manager role that Logon reads through the business
 * proxy. The role is also handed to the base class through GetApplicationRole.
 */
using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO
{
	public class ContextAccessManagerDesktop : ContextAccessManager
	{
		public ContextAccessManagerDesktop(IBusinessContext ctx)
			: base(ctx)
		{
		}
		public int ManagerRoleID
		{
			get { return this.m_manager_role_id; }
		}
		#region IContextAccessManager Implementation

		public override int UserID
		{
			get { return this.m_user_id; }
		}
		public override string UserCode
		{
			get { return this.m_user_code; }
		}
		public override string UserName
		{
			get { return this.m_user_name; }
		}
		public override string UserEMail
		{
			get { return this.m_user_email; }
		}
		public override bool HasViewOnlyAccess
		{
			get { return this.m_manager_role_id == -19828853; }
		}
		public override bool IsSysAdmin
		{
			// System administration needs both the admin flag and role 0, so an admin whose logon
			// found a nonzero role counts only as IsAdmin.
			get { return this.m_is_admin && this.m_manager_role_id == 0; }
		}
		public override bool IsAdmin
		{
			get { return this.m_is_admin; }
		}
		public override bool IsAnonymous
		{
			// ID 0 marks no signed-in user, and Logon with id 0 also skips the role query.
			get { return this.m_user_id == 0; }
		}

		#endregion
        private int m_manager_role_id;
		private int m_user_id;
		private string m_user_code;
		private string m_user_name;
		private string m_user_email;
		private bool m_is_admin;

		/// <summary>
		/// Logoff runs first, and each identity field is then overwritten with the new values.
		/// </summary>
		protected void Logon(int id, string code, string name, string email, bool admin)
		{
			// clear current context

			Logoff();

			// update context

			this.m_user_id = id;
			this.m_user_code = code;
			this.m_user_name = name;
			this.m_user_email = email;
			this.m_is_admin = admin;
			// The role is reset before the lookup, so a user with no role rows does not keep the
			// previous user's role.
			this.m_manager_role_id = 0;

			// save the user role

			dorSysLoginRole[] list = (id == 0)
				? null : (dorSysLoginRole[])this.Context.Proxy.Select(this.Context, typeof(aoSysLoginRole), null, null, ParamEncoder.EncodeKey(id), null);

			// Only the first role row is used. With no rows, or for id 0, the role stays 0, as for
			// a manager that has had no logon.
			if (list != null && list.Length > 0)
				m_manager_role_id = list[0].ManagerRoleId;
		}
		protected override int GetApplicationRole()
		{
			return m_manager_role_id;
		}
	}
}
