/*
 * Dispatches data requests to action objects: Select, Get, Post and PostAsync each build an action
 * for the given type through ActionFactory, check that it supports the matching action interface,
 * call it and close it in a finally block. The session used is the caller's context when it is a
 * SessionContext, otherwise the one given to the constructor. Records sent by Post and PostAsync
 * pass through ObjectEncoder.Clone first. DatabaseWorker wraps a BackgroundWorker so actions can
 * report progress and see cancellation, and does nothing when no worker is given.
 */
using System;

using MELDADEX.APP.Common;

namespace MELDADEX.APP.BO
{
  /// <summary>
  /// тип-сервис для взаимодействия с базой данный
  /// </summary>
	public class DatabaseProxy : IActionManager
	{
    #region Constructor and fields

    /// <summary>
    /// Fallback session for any call whose context is not a SessionContext; the constructor refuses
    /// null.
    /// </summary>
    private ISessionContext _context;

    public DatabaseProxy(ISessionContext context)
		{
      if(context == null)
        throw new ArgumentException("context");

      _context = context;
		}

    #endregion

    #region Public

    /// <summary>
    /// A null type throws before any action is created; an object lacking IActionSelect throws an
    /// Exception whose text is built from ERR_CREATE_OBJECT and the type's full name.
    /// </summary>
    public object Select(IBusinessContext context, Type type, object query, object rec, string key, string param)
    {

      aoBase aobj; IActionSelect act;

      if(type == null)
        throw new ArgumentNullException("type");

      // The cast falls back not only on null but on any context that is not a SessionContext
      // instance.
      ISessionContext sess = context as SessionContext;

      if(sess == null)
        sess = this._context;

      aobj = ActionFactory.GetObject(type, sess);
      act = aobj as IActionSelect;

      if(act == null)
      {
        throw new Exception(ResAppText.Text("ERR_CREATE_OBJECT", type.FullName));
      }

      // Close runs whether the action returns or throws, so each action object serves exactly one
      // call.
      try
      {
        return act.Select(query, rec, key, param);
      }
      finally
      {
        aobj.Close();
      }

    }

    public object Get(IBusinessContext context, Type type, string key, string param)
    {
      aoBase aobj; IActionGet act;

      if (type == null)
        throw new ArgumentNullException("type");

      ISessionContext sess = context as SessionContext;

      if (sess == null)
        sess = this._context;

      aobj = ActionFactory.GetObject(type, sess);
      act = aobj as IActionGet;

      if (act == null)
      {
        throw new Exception(ResAppText.Text("ERR_CREATE_OBJECT", type.FullName));
      }

      try
      {
        return act.Get(key, param);
      }
      finally
      {
        aobj.Close();
      }
    }

    public object Post(IBusinessContext context, Type type, object rec, string key, string param)
    {
      aoBase aobj; IActionPost act;

      if (type == null)
        throw new ArgumentNullException("type");

      ISessionContext sess = context as SessionContext;

      if (sess == null)
        sess = this._context;

      aobj = ActionFactory.GetObject(type, sess);
      act = aobj as IActionPost;

      if (act == null)
      {
        throw new Exception(ResAppText.Text("ERR_CREATE_OBJECT", type.FullName));
      }

      try
      {
        return act.Post(ObjectEncoder.Clone(rec), key, param);
      }
      finally
      {
        aobj.Close();
      }
    }

    public object PostAsync(IBusinessContext context, Type type, object rec, object query, string param, System.ComponentModel.BackgroundWorker worker)
    {
      aoBase aobj; IActionPostAsync act;

      if (type == null)
        throw new ArgumentNullException("type");

      ISessionContext sess = context as SessionContext;

      if (sess == null)
        sess = this._context;

      aobj = ActionFactory.GetObject(type, sess);
      act = aobj as IActionPostAsync;

      if (act == null)
      {
        throw new Exception(ResAppText.Text("ERR_CREATE_OBJECT", type.FullName));
      }

      try
      {
        // A worker is wrapped even when null; DatabaseWorker then turns progress reports into
        // no-ops.
        return act.PostAsync(ObjectEncoder.Clone(rec), query, param, new DatabaseWorker(worker));
      }
      finally
      {
        aobj.Close();
      }
    }

    /// <summary>
    /// Nothing is held between calls, since every action object is closed inside the call that made
    /// it.
    /// </summary>
    public void Close()
    {
      //do nothing
    }
    #endregion
	}

  /// <summary>
  /// фоновый воркер передачи данных
  /// </summary>
  /// <remarks>
  /// прокси для BackgroundWorker
  /// </remarks>
  public class DatabaseWorker : IActionWorker
  {
    #region Constructor and fields

    /// <summary>
    /// May be null; each member below checks this before forwarding.
    /// </summary>
    System.ComponentModel.BackgroundWorker _parent;

    public DatabaseWorker(System.ComponentModel.BackgroundWorker bg)
    {
      _parent = bg;
    }

    /// <summary>
    /// Forwards to BackgroundWorker.ReportProgress, which throws InvalidOperationException if that
    /// worker does not have WorkerReportsProgress set.
    /// </summary>
    public void ReportProgress(int percentProgress)
    {
      if (_parent == null)
        return;

      _parent.ReportProgress(percentProgress);
    }

    public void ReportProgress(int percentProgress, object userState)
    {
      if (_parent == null)
        return;

      _parent.ReportProgress(percentProgress, userState);
    }

    #endregion

    #region Public
    /// <summary>
    /// сообщает, запрошена ли отмена фоновой операции BackgroundWorker
    /// </summary>
    public bool CancellationPending
    {
      // Without a worker no cancellation can be requested, so this reports false.
      get
      {
        if (_parent == null)
          return false;

        return _parent.CancellationPending;
      }
    }
    #endregion
  }
}
