using System;
using System.Collections;
using System.Collections.Generic;

using MELDADEX.APP.Common;

namespace MELDADEX.APP.BO
{
  /// <summary>
  /// класс-справочник, использующий типизированный код
  /// </summary>
  /// <typeparam name="T0">тип элемента списка</typeparam>
  public abstract class loBase<T0> : loBase , IDictionary<T0>
    where T0 : lorBase
  {
    #region Constructor and fields

    private List<T0> _list;
    private Dictionary<int, T0> _dict;
    protected T0 _blank;
    protected T0 _zero;
    protected DateTime _lt; //загрузка внутреннего списка

    /// <summary>
    /// создать запись по параметрам
    /// </summary>
    /// <param name="id">ID записи</param>
    /// <param name="code">код записи</param>
    protected abstract T0 CreateRec(int id, string code);

    /// <summary>
    /// CreateRec and ZeroText are virtual calls made before any derived constructor body runs, so
    /// overrides must not depend on derived fields.
    /// </summary>
    public loBase(IBusinessContext ctx)
      : base(ctx)
    {
      _list = new List<T0>();
      _dict = new Dictionary<int, T0>();

      _blank = CreateRec(0, string.Empty);
      _zero = CreateRec(0, ZeroText);
      _lt = DateTime.MinValue;
    }

    /// <summary>
    /// внутренний словарь
    /// </summary>
    protected Dictionary<int, T0> HT
    { 
      get { return _dict; }
    }

    /// <summary>
    /// внутренний список
    /// </summary>
    protected List<T0> LS
    {
      get { return _list; }
    }
    #endregion

    #region Public

    /// <summary>
    /// вачия запись
    /// </summary>
    public T0 Blank
    {
      get { return _blank; }
    }

    /// <summary>
    /// нулевая запись
    /// </summary>
    public T0 Zero
    {
      get { return _zero; }
    }

    /// <summary>
    /// доступ к записи по индексу
    /// </summary>
    /// <param name="index">ID записи</param>
    public T0 this[int index]
    {
      // 0 gives Blank. An ID missing from HT gets a fresh CreateRec record on every call, which is
      // never stored and has the ID text as its code (57 gives "57").
      get
      {
        T0 o;

        if (index == 0)
          o = this._blank;
        else if (!this.HT.TryGetValue(index, out o))
          o = CreateRec(index, index.ToString());

        return o;
      }
    }

    /// <summary>
    /// доступ к записи по индексу
    /// </summary>
    /// <param name="index">коду записи</param>
    public T0 this[string index]
    {
      get
      {
        // Scans LS linearly and ignores case. A null or empty code, or no match, gives null. When
        // codes are duplicated, the first one in list order wins.
        if (string.IsNullOrEmpty(index))
          return default(T0);

        string code = index.ToUpper();

        foreach (T0 l in this.LS)
        {
          if (l.Code.Equals(code, StringComparison.InvariantCultureIgnoreCase))
            return l;
        }

        return default(T0);
      }
    }

    /// <summary>
    /// возвращает текст записи согласно настройкам в связи по первичному ключу
    /// </summary>
    /// <param name="id">id записи</param>
    /// <param name="index">0-код, 1-наименование</param>
    /// <returns>текст записи</returns>
    public string GetText(int id, int index)
    {
      // 0 reads Code and 1 reads Name. Any other index, or a null text, comes back as an empty
      // string.
      string r = this.GetText(this[id], index);

      if (r == null)
        return string.Empty;
      else
        return r;
    }

    /// <summary>
    /// возвращает текст записи согласно настройкам в связи
    /// </summary>
    /// <param name="lor">связанная запись</param>
    /// <param name="index">0-код, 1-наименование</param>
    /// <returns>текст записи</returns>
    protected virtual string GetText(T0 lor, int index)
    { 
      if(lor == null)
        return null;

      if(index == 0)
        return lor.Code;

      if (index == 1)
        return lor.Name;

      return null;
    }
    #endregion

    #region Public

    #region IDictionary Members

    public IEnumerator<T0> GetEnumerator()
    {
      return LS.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }
    #endregion

    public T0[] Select()
    {
      return this.Select(null);
    }

    /// <summary>
    /// null adds no leading record, true puts Zero first and false puts Blank first. Only records
    /// whose IsValid is true are listed.
    /// </summary>
    public T0[] Select(bool? zero)
    {
      List<T0> l = this.SelectAll();

      if (zero == null)
        return l.ToArray();

      if (zero.Value)
        l.Insert(0, _zero);
      else
        l.Insert(0, _blank);

      return l.ToArray();
    }

    protected virtual List<T0> SelectAll()
    {
      List<T0> l = new List<T0>();

      foreach (T0 r in this.LS)
      {
        if(r.IsValid)
          l.Add(r);
      }

      return l;
    }
    #endregion

    /// <summary>
    /// список записей, отсортированный по заголовку
    /// </summary>
    /// <param name="param">доп параметры</param>
    /// <returns>набор записей IListable</returns>
    public override IListable[] GetTitles(int param)
    {

      // Sorting a copy leaves LS in its load order. param is ignored.
      List<T0> l = new List<T0>(_list);
      l.Sort(lorBase.CompareByTitle);

      return l.ToArray();
    }

    public override IListLookupable[] GetLookups(int param)
    {
      // Inactive records are included, unlike in Select.
      return _list.ToArray();
    }

    /// <summary>
    /// загрузка внутреннего списка
    /// </summary>
    public override void Load()
    {
      // This clears both collections, so an override must call it first and then fill LS and HT
      // together, with HT keyed by record ID.
      _lt = DateTime.Now;

      this.HT.Clear();
      this.LS.Clear();
    }

    /// <summary>
    /// запись с ID присутствует в списке записей
    /// </summary>
    /// <param name="ID">идентификатор записи</param>
    public bool IsValid(int ID)
    {
      // Checks HT only, so ID 0 is false unless a record with ID 0 was loaded, even though this[0]
      // returns Blank.
      return HT.ContainsKey(ID);
    }
  }
}
