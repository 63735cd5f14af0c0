using MELDADEX.APP.Common;

namespace MELDADEX.APP.BO
{
  /// <summary>
  /// класс-справочник, использующий в своей реализации действия (actions)
  /// </summary>
  /// <typeparam name="TItem">тип элемента списка</typeparam>
  /// <typeparam name="TAction">тип действия select</typeparam>
  public abstract class loBase<TItem, TAction> : loBase<TItem>
    where TItem : lorBase
    where TAction : aoBase
  {
    #region Constructor and fields

    public loBase(IBusinessContext ctx) 
      : base(ctx) { }

    #endregion

    #region Protected

    /// <summary>
    /// Passes a null query and a null record. The proxy throws unless the object created for A
    /// implements IActionSelect.
    /// </summary>
    protected object BaseSelect(string key, string param)
    {
      return Context.Proxy.Select(Context, typeof(TAction), null, null, key, param);
    }

    #endregion
  }
}
