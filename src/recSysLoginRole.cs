/*
 * Serializable login record that adds a code and a name to dorBase; the three-argument constructor
 * also sets the inherited ID.
 */
using System;
using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO
{
	[Serializable]
	public class recSysLoginRole : dorBase
	{
		public string Code { get; set; }
		public string Name { get; set; }

		public recSysLoginRole()
		{
		}

		public recSysLoginRole(int id, string code, string name)
		{
			base.ID = id;
			this.Code = code;
			this.Name = name;
		}
	}
}
