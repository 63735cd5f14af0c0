/*
 * Caches application roles as lookup entries. Load refills the base collections, then wraps each
 * row from BaseSelect in a lorSysAppRole. Each entry is added to HT with its ID as key and to LS.
 * Select returns an application's valid roles, optionally preceded by the base's zero or blank
 * entry. Find matches one of an application's roles by code.
 */
using System;
using System.Collections.Generic;

using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO
{
	public class loSysAppRole : loBase<lorSysAppRole, aoSysAppRole>
	{
		public loSysAppRole(IBusinessContext ctx) : base(ctx)
		{
		}

		#region Overrides

		public override void Load()
		{
			// Runs before the rows are added so the base can reset its state first; without it a
			// second Load would append the same IDs again.
			base.Load();
			dorSysAppRole[] dors = (dorSysAppRole[]) this.BaseSelect(null, null);
			if (dors == null)
				return;

			for (int i = 0; i < dors.Length; i++)
			{
				lorSysAppRole lov = new lorSysAppRole(this, dors[i]);
				this.HT.Add(lov.ID, lov);
				this.LS.Add(lov);
			}
		}

		protected override lorSysAppRole CreateRec(int id, string code)
		{
			return new lorSysAppRole(this, id, code);
		}

		#endregion

		#region Method

		public lorSysAppRole[] Select(int appid, bool? zero)
		{
			List<lorSysAppRole> outs = new List<lorSysAppRole>();

			// null adds no leading entry, true adds _zero and false adds _blank. For example,
			// Select(3, true) gives _zero followed by every valid role whose AppID is 3.
			if(zero != null)
			{
				if(zero.Value)
					outs.Add(_zero);
				else
					outs.Add(_blank);
			}

			foreach (lorSysAppRole lov in this.LS)
			{
				if(lov.IsValid && (lov.AppID == appid))
					outs.Add(lov);
			}

			return outs.ToArray();
		}

		public lorSysAppRole Find(int appid, string index)
		{
			if(string.IsNullOrEmpty(index))
				return null;
			
			// Only the search text is upper-cased, and Equals compares ordinally, so a stored code
			// must already be upper case to match.
			string s = index.ToUpper();
			foreach (lorSysAppRole lov in this.LS)
			{
				if(lov.AppID == appid && lov.Code.Equals(s))
					return lov;
			}
			return null;
		}

		#endregion
	}

	public class lorSysAppRole : lorBase
	{
		private loSysAppRole _Parent;
		private dorSysAppRole _Record;

		internal lorSysAppRole(loSysAppRole parent, int id, string code)
		{
			if(parent == null) 
				throw new ArgumentNullException("parent");

			this._Parent = parent;
			this._Record = new dorSysAppRole();
			this._Record.ID = id;
			this._Record.Code = code;
			// Id 0 yields an active entry; any other id is marked inactive.
			this._Record.Inactive = (id != 0);
		}

		internal lorSysAppRole(loSysAppRole parent, dorSysAppRole dor)
		{
			if(parent == null) 
				throw new ArgumentNullException("parent");
			if (dor == null)
				throw new ArgumentNullException("record");

			this._Parent = parent;
			this._Record = dor;
		}

		#region Property

		public override int ID
		{
			get { return this._Record.ID; }
		}

		public override string Code
		{
			get { return this._Record.Code; }
		}

		public override string Name
		{
			get { return this._Record.Name;}
		}

		public override bool Inactive
		{
			get { return this._Record.Inactive;}
		}

		public int AppID
		{
			get { return this._Record.AppID; }
		}

		#endregion
	}
}
