/*
 * Base for report objects. The constructor fetches the table view once and caches it; the filter
 * text and the sort order are read against that state, and changes are reported through
 * PropertyChanged. The generic subclass sends Select, Get and Post through the context proxy,
 * passing its action-object type.
 */
using System;
using System.Linq;
using System.ComponentModel;

using MELDADEX.APP.DB;
using MELDADEX.APP.Common;

namespace MELDADEX.APP.BO
{
  public abstract class roBase : bcoBase, INotifyPropertyChanged
  {
    public roBase(IBusinessContext ctx)
      : base(ctx)
    {
      // This virtual call runs the override before the derived constructor's body, so the override
      // can rely only on state that exists at that point.
      mTableView = this.GetTableView();
    }

    #region Public properties...

    public MELDADEX.APP.DB.rrTableView TableView
    {
      get { return mTableView; }
    }

    public abstract int ID { get; }

    public virtual object Header
    {
      get { return null; }
    }

    /// <summary>
    /// A missing view and an empty filter both yield null, so callers handle one case.
    /// </summary>
    public virtual string GetFilterText()
    {
      if ((this.mTableView == null) || (String.IsNullOrEmpty(this.mTableView.FilterText)))
        return null;
        
      return this.mTableView.FilterText;
    }

    public abstract string Title { get; }
    #endregion

    #region Abstract methods...
    protected abstract rrTableView GetTableView();
    #endregion

    #region Virtual properties and methods...
    public abstract object Dataset { get; }
    public abstract bool Generate();

    public virtual string[] SortOrderList
    {
      get { return null; }
    }

    /// <summary>
    /// Stores the value as given: it is not checked against SortOrderList and raises no change
    /// event.
    /// </summary>
    public int SortOrder
    {
      get { return this.mSortOrder; }
      set { this.mSortOrder = value; }
    }

    /// <summary>
    /// Grants access by default; a subclass can override this to restrict it.
    /// </summary>
    public virtual Boolean AccessOK()
    {
      return true;
    }

    public abstract ReportDescriptor GetReport();
    #endregion

    #region Public events...
    public event PropertyChangedEventHandler PropertyChanged;
    #endregion

    #region Protected methods...

    protected void NotifyChange(string field)
    {
      if (this.PropertyChanged == null)
        return;

      this.PropertyChanged(this, new PropertyChangedEventArgs(field));
    }
    #endregion

    #region Private member variables...

    private rrTableView mTableView;
		private int mSortOrder;

		#endregion
  }

	/// <summary>
	/// T is the action-object type handed to the proxy, in the way aoSysAppRole serves role
	/// records.
	/// </summary>
	public abstract class roBase<T> : roBase
		where T : aoBase
	{
		public roBase(IBusinessContext ctx)
			: base(ctx)
		{ }

		protected object BaseSelect(object query, object rec, string key, string param)
		{
			return this.Context.Proxy.Select(this.Context, typeof(T), query, rec, key, param);
		}

		protected object BaseGet(string key, string param)
		{
			return this.Context.Proxy.Get(this.Context, typeof(T), key, param);
		}

		protected object BasePost(object rec, string key, string param)
		{
			return this.Context.Proxy.Post(this.Context, typeof(T), rec, key, param);
		}
	}
}
