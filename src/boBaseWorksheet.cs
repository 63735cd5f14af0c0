using System;

using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;

using MELDADEX.APP.DB;
using MELDADEX.APP.Common;

namespace MELDADEX.APP.BO
{
  /// <summary>
  /// Editable set of business objects bound to a form; new items get temporary negative IDs, which
  /// RecordSync can later replace.
  /// </summary>
  public abstract class boBaseWorksheet<T, D> : boBaseContainer, IEnumerable<T>
    where T : borBase<D> where D : dorBase
  {
    #region Constructor...

    public boBaseWorksheet(IBusinessContext ctx)
      : base(ctx)
    {
      this._list = new bocBindingList<T, D>();
      this._proxy = new borBase<D>.Proxy();
    }

    #endregion

    #region Public (external) members...

    /// <summary>
    /// Returns the widespread List (IBindingList) used by a form to reference this set of business objects.
    /// </summary>
    public IBindingList List
    {
      get { return this._list; }
    }

    public int Count
    {
      get { return this._list.Count; }
    }
    #endregion


    #region IEnumerable<T> Members...

    public IEnumerator<T> GetEnumerator()
    {
      return this._list.GetEnumerator();
    }

    #endregion

    #region IEnumerable Members...

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }

    #endregion

    #region Public indexer...
    public T this[Int32 index]
    {
      get
      {
        // Out-of-range indexes return null instead of throwing.
        if (index < 0 || index >= this._list.Count)
          return null;

        return (this._list[index]);
      }
    }

    /// <summary>
    /// Retrieves an element with the specified ID from the worksheet.
    /// </summary>
    /// <param name="ID">Identification number</param>
    /// <returns>The business object instance.</returns>
    public T Get(int ID)
    {
      return this._list.Get(ID);
    }
    #endregion

    #region protected Copy/Save/Add/Update/Delete member functions...

    /// <summary>
    /// Returns null when the ID is not found or the item does not implement IRecordCopy&lt;T&gt;; a
    /// copy is detached from the proxy before it is returned.
    /// </summary>
    protected T CopyCore(Int32 ID, bool clone)
    {
      T item;
      IRecordCopy<T> copy;

      item = this.Get(ID);

      if ((copy = item as IRecordCopy<T>) == null)
        return null;

      item = copy.Copy(clone);

      if (item != null)
      {
        this._proxy.Detach(item, clone);
      }

      return item;
    }

    /// <summary>
    /// Saves an element either as an existing element or a new (unsaved) element. 
    /// </summary>
    /// <param name="bor">The business object instance.</param>
    /// <returns>True, if the element was updated from inside this worksheet, otherwise false.</returns>
    protected bool SaveCore(T bor)
    {
      if (bor == null)
        throw new ArgumentNullException("bor");

      // ID 0 marks an element never added to this worksheet, so it goes to AddCore; any other ID
      // is treated as existing.
      if (bor.ID == 0)
        return this.AddCore(bor);

      return this.UpdateCore(bor);
    }

    /// <summary>
    /// Saves an element as a new element. If, the element is NOT a new element - it wil not be saved.
    /// </summary>
    /// <param name="bor">The business object instance.</param>
    /// <returns>True if the element was added, otherwise false.</returns>
    protected bool AddCore(T bor)
    {
      if (bor == null)
        throw new ArgumentNullException("bor");

      // Only records in the Updated state are added; anything else returns false with no change.
      if (bor.RecordState != DataRecState.Updated)
        return false;

      this._proxy.BeforeUpdate(bor);

      this._proxy.Get(bor).ID = --this._lastIndex;

      this._proxy.Attach(bor, false); 

      this._list.Add(bor);

      RecordInsert(bor);

      return true;
    }

    /// <summary>
    /// Saves an element as an existing element. If, the element is NOT an existing element - it wil not be saved.
    /// </summary>
    /// <param name="bor">The business object instance.</param>
    /// <returns>True if the element was updated, otherwise false.</returns>
    protected bool UpdateCore(T bor)
    {
      if (bor == null)
        throw new ArgumentNullException("bor");

      if (bor.RecordState != DataRecState.Updated)
        return false;

      // Map to the existing element...

      T item;
      IRecordCopy<T> copy;

      // The update maps onto the element already in the list with the same ID; if it is missing or
      // cannot be copied into, nothing changes and false is returned.
      item = this.Get(bor.ID);

      if ((copy = item as IRecordCopy<T>) == null)
        return false;

      this._proxy.BeforeUpdate(bor);

      // RecordDelete runs before the copy and RecordInsert after it, so subclass hooks see first
      // the old values and then the new ones.
      this.RecordDelete(item);
      
      // Values are copied into the existing instance, so the list and any bindings keep the same
      // object.
      copy.Copy(bor, false);

      this._proxy.Attach(item, true); 
      
      this.RecordInsert(item);

      return true;
    }

    /// <summary>
    /// Deletes an element from the worksheet.
    /// </summary>
    /// <param name="ID">The element ID.</param>
    protected void DeleteCore(Int32 ID)
    {
      T bor;
      bor = this.Get(ID);

      // An unknown ID is silently ignored, while passing a null object to the other overload
      // throws.
      if (bor == null)
        return;

      this.DeleteCore(bor);
    }

    /// <summary>
    /// Deletes an element from the worksheet.
    /// </summary>
    /// <param name="bor">The business object instance.</param>
    protected void DeleteCore(T bor)
    {
      if (bor == null)
        throw new ArgumentNullException("bor");

      if (!bor.RecordIsValid) // Already deleted...
        return;

      _proxy.BeforeDelete(bor);

      _proxy.Delete(bor);

      _list.Remove(bor);

      RecordDelete(bor);
    }
    #endregion

    #region Worksheet members...

    /// <summary>
    /// Returns true if any bucsiness object is modified.
    /// </summary>
    public Boolean HasChanges()
    {
      return this._list.HasChanges();
    }

    /// <summary>
    /// Gets all business object that were changed.
    /// </summary>
    public List<T> GetChanges()
    {
      return this._list.GetChanges();
    }

    public List<T> GetItems()
    {
      return this._list.GetItems();
    }

    /// <summary>
    /// Notifies the binding list the it must update its content.
    /// </summary>
    public void Reset()
    {
      this._list.ResetBindings();
    }

    protected void AcceptChanges()
    {
      this._list.AcceptChanges();
    }

    protected T RecordSync(D dor, int ID)
    {
      T item;

      item = this.Get(ID);

      if (item != null)
      {
        this._proxy.Load(item, dor);

        // Loading can change the item's ID, e.g. a temporary -1 replaced by the stored ID; the
        // entry under the old ID is then moved to the new ID.
        if (item.ID != ID)
        {
          this._list.ItemMap.Remove(ID);
          this._list.ItemMap[item.ID] = item;
        }
      }

      return item;
    }

    /// <summary>
    /// With complete false only changed items are packed. Items are sorted with dorBase.Compare,
    /// and an empty result comes back as null rather than an empty array.
    /// </summary>
    protected D[] Pack(Boolean complete)
    {
      List<D> items;

      items = new List<D>();

      foreach (T bor in this._list.ItemMap.Values)
      {
        if ( (complete == false) && (bor.HasChanges() == false))
          continue;

        items.Add(this._proxy.Pack(bor));
      }

      items.Sort(dorBase.Compare);

      return (items.Count == 0) ? null : items.ToArray();
    }
    #endregion

    #region Private members...

    protected void SuppressNotification()
    {
      this._list.SuppressNotification();
    }

    protected void ResumeNotification()
    {
      this._list.ResumeNotification();
    }

    protected void ClearItems()
    {
      this._list.Clear();
    }

    protected void ClearItem(int index)
    {
      this._list.ClearItem(index);
    }

    /// <summary>
    /// Adds a record to the worksheet without marking the record as a new element. The only exception
    /// is the to-be-deleted record - in this case the record will show up as Deleted.
    /// </summary>
    /// <param name="bor"></param>
    protected void LoadItem(T bor)
    {
      this._list.Load(bor, false);
    }

    protected void LoadItem(T bor, bool add)
    {
      this._list.Load(bor, add);
    }

    /// <summary>
    /// Loads all records from the database - no filtering, no sorting.
    /// </summary>
    protected void Load()
    {
      this._list.Load(null, null);
    }

    /// <summary>
    /// Loads all records from the database using specified sorting, no filtering.
    /// </summary>
    /// <param name="sort">The sort desctiptor.</param>
    protected void Load(Comparison<T> sort)
    {
      this._list.Load(null, sort);
    }

    /// <summary>
    /// Loads all records from the database using specific filter and using sorting.
    /// </summary>
    /// <param name="find">The filter descriptor.</param>
    /// <param name="sort">The sort desctiptor.</param>
    protected void Load(Predicate<T> find, Comparison<T> sort)
    {
      this._list.Load(find, sort);
    }

    protected virtual void RecordInsert(T bor) { }

    protected virtual void RecordDelete(T bor) { }

    #endregion

    #region Private member variables...
    protected readonly bocBindingList<T, D> _list;
    protected readonly borBase<D>.Proxy _proxy;
    /// <summary>
    /// Last temporary ID handed out; starts at 0 and only decreases, in AddCore.
    /// </summary>
    protected Int32 _lastIndex;
    #endregion
  }

  public abstract class boBaseWorksheet<T, D, A> : boBaseWorksheet<T, D>
    where T : borBase<D> where D : dorBase where A : aoBase
  {
    public boBaseWorksheet(IBusinessContext ctx)
      : base(ctx)
    { }

    #region Protected members...
    protected object BaseSelect(object query, object rec, string key, string param)
    {
      return this.Context.Proxy.Select(this.Context, typeof(A), query, rec, key, param);
    }

    protected object BaseGet(string key, string param)
    {
      return this.Context.Proxy.Get(this.Context, typeof(A), key, param);
    }

    protected object BasePost(object rec, string key, string param)
    {
      return this.Context.Proxy.Post(this.Context, typeof(A), rec, key, param);
    }

    protected object BasePostAsync(BackgroundWorker worker, object rec, object query, string param)
    {
      return this.Context.Proxy.PostAsync(this.Context, typeof(A), rec, query, param, worker);
    }
    #endregion
  }
}
