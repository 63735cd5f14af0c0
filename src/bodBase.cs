/*
 * Tracks unsaved changes as bits in one int and reports each change through PropertyChanged;
 * HasChanges is true while any bit is set.
 */
using System;
using System.ComponentModel;

using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO
{
	public abstract class bodBase : INotifyPropertyChanged
	{
    #region Public members...

    public Boolean HasChanges
    {
      get { return (this._Flags != 0); }
    }
    
    protected void AcceptChanges()
    {
      this._Flags = 0;
    }

    protected void RegisterChange(string field)
    {
      this.RegisterChange(0, field);
    }

    /// <summary>
    /// Sets the bit first and then raises the event, so handlers already see HasChanges as true.
    /// </summary>
    protected virtual void RegisterChange(int bit, string field)
    {
      this.SetDataStatus(bit, true);
      this.NotifyChange(field);
    }
    
    protected void NotifyChange(string field)
    {
      if (this.PropertyChanged == null)
        return;

      this.PropertyChanged(this, new PropertyChangedEventArgs(field));
    }

    /// <summary>
    /// Bits outside 0 to 31 are ignored without error; bit 3, for example, sets the value 8.
    /// </summary>
    protected void SetDataStatus(int bit, bool val)
    {
      if ( (bit < 0) || (bit >= sizeof(int)*8) )
        return;

      if (val)
        this._Flags |= (1 << bit);
      else
        this._Flags &= ~(1 << bit);
    }

    /// <summary>
    /// An out-of-range bit reads as false rather than throwing.
    /// </summary>
    protected bool GetDataStatus(int bit)
    {
      if ((bit < 0) || (bit >= sizeof(int) * 8))
        return false;

      return (this._Flags & (1 << bit)) != 0;
    }
    #endregion

    #region INotifyPropertyChanged Members...
    public event PropertyChangedEventHandler PropertyChanged;
    #endregion

    #region Private member variables...
    private int _Flags;
    #endregion
	}
}
