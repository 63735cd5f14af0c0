using System.Collections;
using System.Collections.Generic;

using MELDADEX.APP.Common;

namespace MELDADEX.APP.BO
{
  /// <summary>
  /// прокси класс для динамического содания словаря
  /// </summary>
  public class lomBase<T0> where T0 : IDictionaryEntry
  {
    #region Constructor and fields

    /// <summary>
    /// Only the last record looked up is kept, so repeated calls with one ID skip the dictionary.
    /// </summary>
    private DictionaryResolver<T0> _resolver;
    private T0 _current;

    public lomBase(DictionaryResolver<T0> dic)
    {
      if (dic == null)
        throw new Core.ValidationException("dictionary");

      this._resolver = dic;
      this._current = default(T0);
    }

    protected IDictionary<T0> Dictionary
    {
      // The resolver runs on every miss, so a dictionary replaced in the cache is picked up.
      get { return this._resolver(); }
    }

    /// <summary>
    /// возвращает запись справочника по индексу
    /// </summary>
    /// <param name="ID">код записи</param>
    private T0 GetLor(int ID)
    {
      if (this._current != null)
      {
        if (this._current.ID == ID)
          return this._current; //match
      }

      //brand new
      this._current = this.Dictionary[ID];

      return this._current;
    }
    #endregion

    #region Public

    /// <summary>
    /// возвращает код записи
    /// </summary>
    /// <param name="ID">ID записи</param>
    public string GetCode(int ID)
    {
      // ID 0 gives an empty code but a null name. A record that is not found gives the ID text as
      // its code.
      if (ID == 0)
        return string.Empty;

      T0 lor = this.GetLor(ID);

      if (lor != null)
        return lor.Code;
      else
        return ID.ToString();
    }

    /// <summary>
    /// возвращает полное имя записи
    /// </summary>
    /// <param name="ID">ID записи</param>
    public string GetName(int ID)
    {
      if (ID == 0)
        return null;

      T0 lor = this.GetLor(ID);

      if (lor != null)
        return lor.Name;
      else
        return null;
    }

    /// <summary>
    /// построить запись под указанный ID для выполнения функций GetCode, GetName
    /// </summary>
    /// <param name="ID">ID записи</param>
    public void Build(int ID)
    {
      // Drops the kept record unless ID is nonzero and matches it, so Build(0) always drops it.
      if (this._current == null)
        return;

      if (ID != 0 && ID == this._current.ID)
        return;

      this._current = default(T0);
    }

    /// <summary>
    /// загружает запись для выполнения операций GetCode, Build
    /// </summary>
    /// <returns>ID записи</returns>
    public int Load(T0 lor)
    {
      // null clears the kept record and returns 0.
      this._current = lor;

      if (this._current == null)
        return 0;

      return this._current.ID;
    }
    #endregion
  }
}
