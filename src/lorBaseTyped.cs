/*
 * Defines the record type of typed reference lists. lorBase maps abstract ID, Code, Name and
 * Inactive onto the list and lookup interfaces, and from them derives a display title, a validity
 * flag and two sort comparisons. lorEntry is a simple concrete record built either from an
 * IRecord's ID alone or from an id and a code.
 */
using System;

using MELDADEX.APP.Common;

namespace MELDADEX.APP.BO
{
  /// <summary>
  /// запись типизированного справочника
  /// </summary>
  public abstract class lorBase : 
    IDictionaryEntry, IListable, IRecord, IListLookupable, ILookupable
  {
    #region supported fields

    /// <summary>регистр индекса код записи</summary>
    public const int INDEX_Code = 0;

    /// <summary>регистр индекса именование записи</summary>
    public const int INDEX_Name = 1;

    #endregion

    #region fields
    /// <summary>
    /// Extra data for callers; nothing in this class reads it.
    /// </summary>
    private object _dicttag;
    #endregion

    #region public

    abstract public int ID { get; }

    abstract public string Code { get; }

    abstract public string Name { get; }

    abstract public bool Inactive { get; }

    /// <summary>
    /// дополнительные данные
    /// </summary>
    public object Tag
    {
      get { return this._dicttag; }
      set { this._dicttag = value; }
    }

    string ILookupable.LookupCode
    {
      get { return this.Code; }
    }

    /// <summary>
    /// Uses FullName, so a subclass that overrides FullName changes the lookup name while Name
    /// stays as it is.
    /// </summary>
    string ILookupable.LookupName
    {
      get { return this.FullName; }
    }

    string IListLookupable.LookupGroup
    {
      get { return GroupCode; }
    }

    /// <summary>
    /// A blocked lookup entry is exactly an inactive record.
    /// </summary>
    bool IListLookupable.LookupBlocked
    {
      get { return Inactive; }
    }

    #endregion

    #region общие квалификаторы
        /// <summary>
        /// Example: Code "KG" with FullName "Kilogram" gives "Kilogram (KG)"; a null or empty
        /// FullName gives just "KG".
        /// </summary>
        public virtual string Title
        {
            get
            {
                string n = this.FullName;

                if (string.IsNullOrEmpty(n))
                    return this.Code;

                return string.Format("{1} ({0})", this.Code, n);
            }
        }

        /// <summary>
        /// Полное имя записи
        /// </summary>
        public virtual string FullName
        {
            get { return this.Name; }
        }

        public virtual string GroupCode
        {
            get { return null; }
        }


        /// <summary>
        /// loBase's SelectAll keeps only records where this is true, so inactive records drop out
        /// of Select results.
        /// </summary>
        public virtual bool IsValid
        {
            get { return !Inactive ; }
        }

    #endregion

    #region Static

    /// <summary>
    /// сравнение записей по 0 полю
    /// </summary>
    public static int CompareByCode(lorBase x, lorBase y)
    {
      // Null records sort before any non-null record, and two nulls compare equal.
      if (x == null) return (y == null) ? 0 : -1;
      if (y == null) return 1;

      // Uses the current culture, so the resulting order can differ between machines with
      // different culture settings.
      return StringComparer.CurrentCulture.Compare(x.Code, y.Code);
    }

    /// <summary>
    /// сравнение записей по 1 полю
    /// </summary>
    public static int CompareByTitle(lorBase x, lorBase y)
    {
      if (x == null) return (y == null) ? 0 : -1;
      if (y == null) return 1;

      return StringComparer.CurrentCulture.Compare(x.Title, y.Title);
    }
    #endregion

    #region Nested type

    /// <summary>поля записи</summary>
    public static class Field
    {
      /// <summary>
      /// Field names as strings, for code that refers to record fields by name.
      /// </summary>
      public static string ID { get { return "ID"; } }
      public static string Code { get { return "Code"; } }
      public static string Name { get { return "Name"; } }
    }
    #endregion

    protected lorBase() { }
  }

  public class lorEntry : lorBase
  {
    #region Constructor and fields

    protected int id;
    protected string code;
    protected string name;
    protected bool inactive;

    /// <summary>
    /// Only the ID is copied; code and name stay null and inactive stays false.
    /// </summary>
    public lorEntry(IRecord rec)
    {
      if (rec == null)
        throw new ArgumentNullException("record");

      this.id = rec.ID;
    }

    public lorEntry(int id, string code)
    {
      if (code == null)
        throw new ArgumentNullException("code");

      this.id = id;
      this.code = code;
      // A record built this way with id 42 reports Inactive true and IsValid false, while id 0
      // stays active. Name is never set here, so Title falls back to the code.
      this.inactive = id != 0;
    }
    #endregion

    #region Public

    public override int ID
    {
      get { return id; }
    }

    public override string Code
    {
      get { return this.code; }
    }

    public override string Name
    {
      get { return this.name; }
    }

    public override bool Inactive
    {
      get { return inactive; }
    }

    #endregion
  }
}
