/*
 * Loads user-defined field captions from the aoSysAppData store, exposes them for editing as bound
 * lists of horCustomField wrappers, and posts them back. Load(name, fields) seeds the main list
 * from supplied definitions. Load(int) then lays stored captions over it, matched by Style, or
 * builds the list from the stored rows if it is empty. Load(int, fields) does the same for the
 * supplier or item list. Save posts all three lists, resets the storage and schema entries, and
 * accepts the text and language trackers that HasChanges reads.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;

using MELDADEX.APP.Common;
using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO
{
	/// <summary>
	/// Holds the captions of user-defined fields in three bound lists: List, ListSupplier and
	/// ListItem. Each list is saved under the key it is loaded from: List under m_dataID,
	/// ListSupplier under 101100004 and ListItem under 101100005.
	/// </summary>
	public class boCustomField : boBaseContainer
	{
		private readonly BindingList<horCustomField> _list;
		private readonly BindingList<horCustomField> _listSupplier;
		private readonly BindingList<horCustomField> _listItem;
		private rrMultiLanguge _lang;
		private rrCustomField _text;

		private int m_dataID;
		private string m_name;

		public boCustomField(IBusinessContext ctx) : base(ctx)
		{
			_list = new BindingList<horCustomField>();
			_listSupplier = new BindingList<horCustomField>();
			_listItem = new BindingList<horCustomField>();
			
			_lang = new rrMultiLanguge();
			_text = new rrCustomField();
		}

		#region Properties

		public int ID
		{
			get { return m_dataID; }
		}

		public IBindingList List
		{
			get { return _list; }
		}

		public IBindingList ListSupplier
		{
			get { return _listSupplier; }
		}

		public IBindingList ListItem
		{
			get { return _listItem; }
		}

		internal rrMultiLanguge Language
		{
			get { return _lang; }
		}

		public rrCustomField CFText
		{
			get { return _text; }
		}

		#endregion

		#region Public Methods

		public void Load(string name, rrCustomFieldDat[] fields)
		{
			m_name = name;

			_list.Clear();
			if (fields != null)
			{
				foreach (rrCustomFieldDat field in fields)
					if (field != null)
						_list.Add(new horCustomField(this, field));
			}
		}

		public void Load(int ID)
		{
			recSysAppData[] dats = (recSysAppData[])Context.Proxy.Select(Context, typeof(aoSysAppData), null, null, ParamEncoder.EncodeKey(ID), null);
			if (dats != null)
			{
				if (_list.Count > 0)
				{
					for (int i = 0; i < dats.Length; i++)
					{
						recSysAppData dat = dats[i];
						// Only the first entry with the same Style takes the caption. A stored row
						// whose Style matches no entry is ignored, and an entry with no matching
						// row keeps its caption.
						_list.Where(a => a.Style == dat.Style).FirstOrDefault()?.Caption = dat.Data;
					}
				}
				else
				{
					// An empty list is built entirely from the stored rows, so calling Load(int)
					// without Load(name, fields) still yields entries.
					for (int i = 0; i < dats.Length; i++)
					{
						recSysAppData dat = dats[i];
						rrCustomFieldDat fld = new rrCustomFieldDat(dat.Text, dat.Data, dat.Style);
						this._list.Add(new horCustomField(this, fld));
					}
				}
			}
			// Set even when the store returned null, because Save posts the main list under this
			// ID.
			m_dataID = ID;
		}

		public void Load(int ID, rrCustomFieldDat[] fields)
		{
			int i;

			BindingList<horCustomField> list = new BindingList<horCustomField>();
			// Picks the target by ID: 101100004 fills the supplier list and 101100005 the item
			// list.
			if (ID == 101100004) list = _listSupplier;
			if (ID == 101100005) list = _listItem;
			list.Clear();
			if (fields != null)
			{
				foreach (rrCustomFieldDat field in fields)
					if (field != null)
						list.Add(new horCustomField(this, field));
			}

			recSysAppData[] dats = (recSysAppData[])Context.Proxy.Select(Context, typeof(aoSysAppData), null, null, ParamEncoder.EncodeKey(ID), null);
			// Unlike Load(int), stored rows only update existing entries here; an empty or null
			// fields array leaves the list empty.
			if (dats != null && list.Count > 0)
			{
				for (i = 0; i < dats.Length; i++)
				{
					recSysAppData dat = dats[i];
					list.Where(a => a.Style == dat.Style).FirstOrDefault()?.Caption = dat.Data;
				}
			}
		}

		public bool Save()
		{
			// List posts under m_dataID, so Load(int) must have set it beforehand.
			Save(this._list, this.m_dataID);
			Save(this._listSupplier, 101100004);
			Save(this._listItem, 101100005);

			// Save still resets the table schema when m_name was never set by Load(name, fields);
			// in that case m_name is null.
			Context.Storage.Reset(m_dataID);
			Context.TableSchema.Reset(m_name);

			this._text.Accept();
			this._lang.Accept();

			return true;
		}

		/// <summary>
		/// Each row carries just the caption and its Style, the key Load matches on;
		/// recSysAppData.Text is left unset. An empty list posts an empty array.
		/// </summary>
		private void Save(BindingList<horCustomField> list, int ID)
		{
			recSysAppData dat;
			List<recSysAppData> outs = new List<recSysAppData>();

			foreach (var fld in list)
			{
				dat = new recSysAppData();
				dat.Data = fld.Caption;
				dat.Style = fld.Style;
				outs.Add(dat);
			}

			Context.Proxy.Post(Context, typeof(aoSysAppData), outs.ToArray(), ParamEncoder.EncodeKey(ID), null);
		}

		/// <summary>
		/// Caption edits made through horCustomField are not counted; only the two trackers are.
		/// </summary>
		public bool HasChanges()
		{
			return _text.Updated || _lang.Updated;
		}

		#endregion
	}

	/// <summary>
	/// Wraps one rrCustomFieldDat for data binding and keeps the owning boCustomField, which Parent
	/// exposes.
	/// </summary>
	public class horCustomField
	{
		private boCustomField m_parent;
		private rrCustomFieldDat m_dat;

		internal horCustomField(boCustomField parent, rrCustomFieldDat field)
		{
			if (parent == null)
				throw new ArgumentNullException("parent");
			if (field == null)
				throw new ArgumentNullException("field");

			this.m_parent = parent;
			this.m_dat = field;
		}

		#region private member

		internal boCustomField Parent
		{
			get { return m_parent; }
		}

		#endregion

		#region Properties

		public string ID
		{
			get { return m_dat.Name; }
		}

		public string Name
		{
			get { return m_dat.Text; }
		}

		public int Style
		{
			get { return m_dat.Style; }
		}

		/// <summary>
		/// Caption and ID both read m_dat.Name, so setting Caption also changes ID.
		/// </summary>
		public string Caption
		{
			get { return m_dat.Name; }
			set { m_dat.Name = value; }
		}

		#endregion
	}
}
