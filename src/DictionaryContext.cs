using System;
using System.Collections;
using System.Collections.Generic;

using MELDADEX.APP.Common;

namespace MELDADEX.APP.BO
{
  /// <summary>
  /// Per-context cache of loaded bdoBase objects, keyed by type.
  /// </summary>
  public class ContextCacheManager
  {
    #region Constructor and fields

    private IBusinessContext _ctx;
    private MiniCache _mini;

    public ContextCacheManager(IBusinessContext ctx)
    {
      _ctx = ctx;
      _mini = MiniCacheManager.Create("CACHE", 50, 10);
    }

    #endregion

    #region Public functions

    /// <summary>
    /// контекст
    /// </summary>
    public IBusinessContext Context
    {
      get { return _ctx; }
    }

    /// <summary>
    /// кеш
    /// </summary>
    public IMiniCache Cache
    {
      get { return _mini; }
    }

    /// <summary>
    /// открыть таблицу
    /// </summary>
    /// <typeparam name="T">тип объекта</typeparam>
    /// <param name="refresh">перезагрузить из базы</param>
    /// <returns>объект типа T</returns>
    public T Get<T>(bool refresh) where T : bdoBase
    {
      // refresh skips the lookup, but the newly loaded object is still cached. Load runs before
      // Add, so a failing Load caches nothing. ObjectFactory must return a T, or the null from the
      // cast fails at Load.
      string key = MiniCacheManager.GetKey(typeof(T));
      T obj = default(T);

      if (!refresh)
      {
        //просмотр кеша
        obj = _mini.Get(key) as T;
      }

      if (obj == null)
      {
        obj = ObjectFactory.GetObject(typeof(T), _ctx) as T;
        obj.Load();

        _mini.Add(key, obj);
      }

      return obj;
    }

    /// <summary>
    /// закрыть таблицу
    /// </summary>
    /// <typeparam name="T">тип объекта</typeparam>
    public void Reset<T>() where T : bdoBase
    {
      // The typed and int forms both lead to the string overload.
      Reset(MiniCacheManager.GetKey(typeof(T)));
    }

    /// <summary>
    /// закрыть таблицу
    /// </summary>
    /// <param name="key">ключ</param>
    public void Reset(int key)
    {
      Reset(MiniCacheManager.GetKey(key));
    }

    /// <summary>
    /// закрыть таблицу
    /// </summary>
    /// <param name="key">ключ</param>
    public void Reset(string key)
    {
      _mini.Remove(key);
    }

    /// <summary>
    /// очистить контекст
    /// </summary>
    public void Clear()
    {
      _mini.Flush();
    }
    #endregion
  }

  /// <summary>
  /// Storage holds loaded bdoBase objects and the buffer holds ContextDataExtension objects. Clear
  /// flushes only Storage, so buffered data survives it.
  /// </summary>
  public class ContextDataManager
  {
    #region Constructor and fields

    private IBusinessContext _ctx;
    private DataStore _storage;
    private DataStore _buffer;

    public ContextDataManager(IBusinessContext ctx)
    {
      _ctx = ctx;
      _storage = new DataStore();
      _buffer = new DataStore();
    }

    #endregion

    #region Public functions

    /// <summary>
    /// контекст
    /// </summary>
    public IBusinessContext Context
    {
      get { return _ctx; }
    }
    
    /// <summary>
    /// кеш данных
    /// </summary>
    public IDataStore Storage
    {
      get { return _storage; }
    }

    /// <summary>
    /// добавить данные в буфер
    /// </summary>
    /// <param name="cde">объект данных</param>
    public void Add(ContextDataExtension cde)
    {
      // Entries are keyed by runtime type, so an instance of a subclass of X is found by
      // Read<subclass>, not by Read<X>.
      string key = MiniCacheManager.GetKey(cde.GetType());

      _buffer.Add(key, cde);
    }

    /// <summary>
    /// прочитать данные из буфера
    /// </summary>
    /// <typeparam name="T">тип объектов</typeparam>
    public T Read<T>() where T : ContextDataExtension
    {
      string key = MiniCacheManager.GetKey(typeof(T));

      T cde = _buffer.Get(key) as T;

      // Missing data throws here instead of returning null, with the key as the parameter name.
      if (cde == null)
        throw new ArgumentOutOfRangeException(key);

      return cde;
    }

    /// <summary>
    /// открыть объект, не очищая таблицу перед загрузкой
    /// </summary>
    /// <typeparam name="T">тип объекта</typeparam>
    public T Get<T>() where T : bdoBase
    {
      return Get<T>(false);
    }

    /// <summary>
    /// открыть объект
    /// </summary>
    /// <typeparam name="T">тип объекта</typeparam>
    /// <param name="refresh">cбросить предыдущий и перезагрузить таблицу заново</param>
    public T Get<T>(bool refresh) where T : bdoBase
    {
      string key = MiniCacheManager.GetKey(typeof(T));
      T obj = default(T);

      if (!refresh)
      {
        //просмотр кеша
        obj = _storage.Get(key) as T;
      }

      if (obj == null)
      {
        obj = ObjectFactory.GetObject(typeof(T), _ctx) as T;
        obj.Load();

        _storage.Add(key, obj);
      }

      return obj;
    }

    /// <summary>
    /// закрыть таблицу
    /// </summary>
    /// <typeparam name="T">тип объекта</typeparam>
    public void Reset<T>() where T : bdoBase
    {
      Reset(MiniCacheManager.GetKey(typeof(T)));
    }

    /// <summary>
    /// закрыть таблицу
    /// </summary>
    /// <param name="key">ключ</param>
    public void Reset(int key)
    {
      Reset(MiniCacheManager.GetKey(key));
    }

    /// <summary>
    /// закрыть таблицу
    /// </summary>
    /// <param name="key">ключ</param>
    public void Reset(string key)
    {
      _storage.Remove(key);
    }

    /// <summary>
    /// очистить контекст
    /// </summary>
    public void Clear()
    {
      _storage.Flush();
    }
    #endregion
  }

  /// <summary>
  /// расширение до одного типа
  /// </summary>
  public abstract class ContextDataExtension
  {
    protected ContextDataExtension() { }
  }

  public class DictionaryManager
  {
    #region Constructor and fields

    private IBusinessContext _ctx;
    private Dictionary<string, Type> _reg;
    private MiniCache _dict;

    public DictionaryManager(IBusinessContext ctx)
    {
      _ctx = ctx;
      _reg = new Dictionary<string, Type>();

      if (ctx.Descriptor.Type == ContextTypeEnum.context)
        _dict = MiniCacheManager.Create("LOOKUP", 20, 5);
      else
        _dict = MiniCacheManager.Create("LOOKUP", 20, 5);
    }

    #endregion

    #region Public functions

    /// <summary>
    /// контекст
    /// </summary>
    public IBusinessContext Context
    {
      get { return _ctx; }
    }

    /// <summary>
    /// открыть таблицу
    /// </summary>
    /// <typeparam name="T">тип объекта</typeparam>
    public T Get<T>() where T : loBase
    {
      return Get<T>(false);
    }

    /// <summary>
    /// открыть таблицу
    /// </summary>
    /// <typeparam name="T">тип объекта</typeparam>
    /// <param name="refresh">сбросить предыдущий и перезагрузить таблицу заново</param>
    public T Get<T>(bool refresh) where T : loBase
    {
      string key = MiniCacheManager.GetKey(typeof(T));
      T obj = default(T);

      if (!refresh)
      {
        //просмотр кеша
        obj = _dict.Get(key) as T;
      }

      if (obj == null)
      {
        obj = ObjectFactory.GetObject(typeof(T), _ctx) as T;
        obj.Load();

        // A non-cacheable list is returned but never stored.
        if(obj.Cacheable)
          _dict.Add(key, obj);
      }

      return obj;
    }

    /// <summary>
    /// закрыть таблицу
    /// </summary>
    /// <typeparam name="T">тип объекта</typeparam>
    public void Reset<T>() where T : bdoBase
    {
      _dict.Remove(MiniCacheManager.GetKey(typeof(T)));
    }

    /// <summary>
    /// зарегистрировать тип справочника под кодом
    /// </summary>
    /// <param name="code">код типа</param>
    /// <param name="type">тип справочника</param>
    public void Register(string code, Type type)
    {
      // Types not derived from loBase are ignored without error. Registering a code again replaces
      // its type.
      if (!type.IsSubclassOf(typeof(loBase)))
        return;

      _reg[code] = type;
    }

    /// <summary>
    /// список записей из справочника
    /// </summary>
    /// <param name="code">код типа</param>
    public IListable[] GetTitles(string code)
    {
      if(string.IsNullOrEmpty(code))
        return null;

      // The code has the form "CODE:param", so "UNITS:2" opens the list registered as UNITS with
      // param 2. A missing or unparsable param stays 0, extra tokens are ignored, and an
      // unregistered code gives null.
      int param = 0;
      string[] tokens = code.Split(':');

      if (tokens == null || tokens.Length == 0)
        return null;

      code = tokens[0];

      if (tokens.Length > 1)
        int.TryParse(tokens[1], out param);

      Type type;
      _reg.TryGetValue(code, out type);

      if (type == null)
        return null;

      // Uses the same key as Get<T>, so a list opened one way is reused by the other.
      string key = MiniCacheManager.GetKey(type);
      loBase lor = _dict.Get(key) as loBase;

      if (lor == null)
      {
        lor = ObjectFactory.GetObject(type, Context) as loBase;
        lor.Load();

        if (lor.Cacheable)
          _dict.Add(key, lor);
      }

      return lor.GetTitles(param);
    }

    public void Clear()
    {
      _dict.Flush();
    }
    #endregion
  }

  /// <summary>
  /// Работа со справочниками
  /// </summary>
  public class DictionaryBase : bdoBase
  {
    #region Constructor and fields

    /// <summary>
    /// Keeps lists under the short type key for this object's lifetime, including non-cacheable
    /// ones.
    /// </summary>
    private Hashtable _hash;

    public DictionaryBase(IBusinessContext ctx)
      : base(ctx)
    {
      this._hash = new Hashtable();
    }
    #endregion

    #region Public

    /// <summary>
    /// открыть таблицу
    /// </summary>
    /// <typeparam name="T">тип объекта</typeparam>
    public T Get<T>() where T : loBase
    {
      return Get<T>(false);
    }

    /// <summary>
    /// открыть таблицу
    /// </summary>
    /// <typeparam name="T">тип объекта</typeparam>
    /// <param name="refresh">сбросить предыдущий и перезагрузить таблицу заново</param>
    public T Get<T>(bool refresh) where T : loBase
    {
      T obj = default(T);
      string key = MiniCacheManager.GetShortKey(typeof(T));

      if (!refresh)
      {
        //просмотр кеша
        obj = this._hash[key] as T;
      }

      if (obj == null)
      {
        // refresh is passed on, so the shared list reloads as well.
        obj = Context.Dictionary.Get<T>(refresh);
      }

      if (obj != null)
        this._hash[key] = obj;

      return obj;
    }
    #endregion
  }

  /// <summary>
  /// Работа с метаданными объектов учёта
  /// </summary>
  public class TableSchemaManager
  {
    #region Constructor and fields

    private IBusinessContext _ctx;
    private MiniCache _buffer;
    private MiniCache _index;

    /// <summary>
    /// Only the index cache sizing depends on the context type.
    /// </summary>
    public TableSchemaManager(IBusinessContext ctx)
    {
      _ctx = ctx;

      if (ctx.Descriptor.Type == ContextTypeEnum.context)
      {
        _buffer = MiniCacheManager.Create("TABLE", 10, 10);
        _index = MiniCacheManager.Create("INDEX", 100, 10);
      }
      else
      {
        _buffer = MiniCacheManager.Create("TABLE", 10, 10);
        _index = MiniCacheManager.Create("INDEX", 20, 10);
      }
    }

    #endregion

    #region Public functions

    /// <summary>
    /// контекст
    /// </summary>
    public IBusinessContext Context
    {
      get { return _ctx; }
    }

    /// <summary>
    /// кеш
    /// </summary>
    public IMiniCache Cache
    {
      get { return _buffer; }
    }

    /// <summary>
    /// открыть данные метатаблицы
    /// </summary>
    /// <param name="key">ключ для поиска</param>
    /// <returns>схема данных таблицы</returns>
    public DB.rrTable Get(string key)
    {
      // Returns null on a miss.
      return _buffer.Get(key) as DB.rrTable;
    }

    /// <summary>
    /// добавить схему таблицы в кеш
    /// </summary>
    /// <param name="key">ключ для поиска</param>
    /// <param name="table">схема данных таблицы</param>
    public void Add(string key, DB.rrTable table)
    {
      if (table == null)
        return;

      _buffer.Add(key, table);
    }

    /// <summary>
    /// открыть таблицу
    /// </summary>
    /// <param name="key">имя метаданных</param>
    public DB.rrTable Get(string key, TableSchemaBuilder builder)
    {
      // The builder runs only on a miss. A null result is not cached, so the builder runs again on
      // the next call. A null builder just reports the miss. The overload below behaves the same.
      DB.rrTable tab = _buffer.Get(key) as DB.rrTable;

      if (tab != null)
        return tab;

      if (builder == null)
        return tab;

      tab = builder(key, Context);

      if (tab != null)
        _buffer.Add(key, tab);
      return tab;
    }

    /// <summary>
    /// открыть таблицу
    /// </summary>
    /// <param name="key">имя метаданных</param>
    public DB.rrTable Get(string key, DB.rrTableBuilder builder)
    {
      DB.rrTable tab = _buffer.Get(key) as DB.rrTable;

      if (tab != null)
        return tab;

      if (builder == null)
        return tab;

      tab = builder(key);

      if (tab != null)
        _buffer.Add(key, tab);
      return tab;
    }

    /// <summary>
    /// очистить таблицу из кеша
    /// </summary>
    /// <param name="key">ключ</param>
    public void Reset(string key)
    {
      // Null or empty keys are ignored.
      if (string.IsNullOrEmpty(key))
        return;

      _buffer.Remove(key);
    }

    /// <summary>
    /// инициализировать индекса таблицы
    /// </summary>
    /// <param name="table">таблица из интерфейса метаданных</param>
    public void EnableIndexes(DB.rrTable table)
    {
      if (table == null)
        throw new ArgumentNullException("table");

      // A table that already has indexes is left alone, so indexes are never added twice.
      if (table.HasIndexes)
        return;

      table.EnableIndexes();

      DB.recSysTableIndex[] indset = Indexes(table.Name);

      if (indset != null)
      {
        foreach (DB.recSysTableIndex ind in indset)
        {
          // The third argument is true only for the index whose ID is 1.
          table.AddIndex(new DB.rrTableIndex(ind.Name, ind.Column, ind.ID == 1));
        }
      }
    }

    /// <summary>
    /// возвращает данные индексов таблицы по ключу
    /// </summary>
    /// <param name="key">ключ из интерфейса метаданных</param>
    public DB.recSysTableIndex[] Indexes(string key)
    {
      // Cached by table name, and only non-null results are stored. The proxy must return a
      // recSysTableIndex array, or the cast throws.
      DB.recSysTableIndex[] data = _index.Get(key) as DB.recSysTableIndex[];

      if (data != null)
        return data;

      data = (DB.recSysTableIndex[])this._ctx.Proxy.Select(this._ctx,typeof(aoSysTableSchema), null, null, key, null);

      if (data != null)
        _index.Add(key, data);

      return data;
    }

    /// <summary>
    /// очистить контекст
    /// </summary>
    public void Clear()
    {
      // Cached index data survives this.
      _buffer.Flush();
    }
    #endregion
  }
}
