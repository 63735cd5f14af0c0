using MELDADEX.APP.Common;

namespace MELDADEX.APP.BO
{
  /// <summary>
  /// класс-справочник
  /// </summary>
  public abstract class loBase : bdoBase
  {
    #region Constructor and fields

    public loBase(IBusinessContext ctx)
      : base(ctx) { }

    #endregion

    #region  квалификаторы дополнительных списков

    public abstract IListable[] GetTitles(int param);
    #endregion
    #region квалификаторы дополнительных списков для справочников типизированных idecimalTypeBase

    /// <summary>
    /// возвращает список записей
    /// </summary>
    public abstract IListLookupable[] GetLookups(int param);
    
    #endregion

    #region Public

    /// <summary>
    /// список кешируемый
    /// </summary>
    public virtual bool Cacheable
    {
      // When this is false, DictionaryManager does not store the list, so every Get loads a new
      // one.
      get { return true; }
    }

    /// <summary>
    /// текст для 0го элемента
    /// </summary>
    public virtual string ZeroText
    {
      // This is called from the loBase<T0> constructor, so an override must not rely on derived
      // fields.
      get { return ResAppText.Text("TXT_LIST_ZERO"); }
    }

    #endregion
  }
}
