/*
 * Creates business actions by reflection and manages the session context and transaction scope
 * that each action uses. ActionFactory builds an aoBase subclass from a Type or an
 * assembly-qualified name, passing the context to its one-argument constructor. Each action either
 * shares a caller's SessionContext or wraps the given context in one of its own. BeginTran marks
 * the action as owner of an outermost login transaction, and Close releases only what the action
 * owns, so Close must be called once the action is finished.
 */
using System;

using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO
{
	public static class ActionFactory
	{
		#region Static Methods

		public static aoBase GetObject(string type, ISessionContext ctx)
		{
			// Type.GetType with true throws when the name cannot be resolved, instead of returning
			// null.
			return GetObject(Type.GetType(type, true), ctx);
		}
		public static aoBase GetObject(Type type, ISessionContext ctx)
		{
			if (ctx == null)
				throw new ArgumentException("context");

			// The result is null when the created type is not an aoBase.
			return Activator.CreateInstance(type, new object[] { ctx }) as aoBase;
		}
		public static string GetType(Type type)
		{
			string asm = type.Assembly.FullName;
			// Only the simple assembly name is kept. For an assembly full name "Alpha.Core,
			// Version=..., Culture=..." this gives "Namespace.Type, Alpha.Core", a string that
			// GetObject(string) can resolve.
			return type.FullName + ", " + asm.Substring(0, asm.IndexOf(','));
		}

		#endregion
	}

	public abstract class aoBase
	{
		#region Construction

		public aoBase(ISessionContext ctx)
		{
			if (ctx == null)
				throw new ArgumentNullException("context");

			if ((m_context = ctx as SessionContext) == null)
			{
				m_context = new SessionContext(ctx);
				m_context_owner = true;
			}

			m_orig_version = GetType().Assembly.GetName(true).Version;
		}

		#endregion
		#region Internals

		private SessionContext m_context;
		private Version m_orig_version;
		private bool m_scheme_owner;
		private bool m_context_owner;

		protected Version OriginVersion
		{
			get { return this.m_orig_version; }
		}

		#endregion
		#region Invariants

		public SessionContext Context
		{
			get { return this.m_context; }
		}
		public MELDADEX.APP.DB.SqlDatabaseScope DefaultScope
		{
			get { return this.m_context.Database.DefaultScope; }
		}

		#endregion
		#region Excternals

		public MELDADEX.APP.DB.SqlDatabaseConnection OpenConnection()
		{
			return this.m_context.Database.CreateConnection();
		}
		public MELDADEX.APP.DB.SqlDatabaseScope BeginTran()
		{
			return BeginTran(false);
		}
		public MELDADEX.APP.DB.SqlDatabaseScope BeginTran(bool shared)
		{
			SqlDatabaseScope scalar = this.m_context.Database.CreateScope(shared);

			if (scalar.TransactionLevel == 1 && scalar.Type == SqlDatabaseScopeType.LoginTran)
				this.m_scheme_owner = true;

			return scalar;
		}

		public virtual void Close()
		{
			if (this.m_scheme_owner)
				this.m_context.Database.ReleaseScope();
			if (this.m_context_owner)
				this.m_context.Close();
		}

		#endregion
		#region Helpers

		protected T DataAccess<T>() where T : doBase
		{
			return this.m_context.DataAccess<T>();
		}

		#endregion
	}
}
