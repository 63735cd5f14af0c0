using System;
using System.Collections.Generic;

using System.Linq;

using MELDADEX.APP.DB;
using MELDADEX.APP.Common;
using RR.ProdLicense.Rules;

namespace MELDADEX.APP.BO
{
  /// <summary>
  /// Checks the current user's rights against the privilege list of the user's application role,
  /// caching granted tokens.
  /// </summary>
  public abstract class ContextAccessManager
  {
    #region Nested types...

    private class ApplicationAccessList
    {
      public ApplicationAccessList()
      {
        this.Initialize(null);
      }

      /// <summary>
      /// Initiales and (re)loades the items for the current user.
      /// </summary>
      private void Initialize(string rules)
      {
        this.mListIntrn = null;
        this.mAllowAll = false;
        this.mCompleted = false;

        this.mRules = rules;
      }

      /// <summary>
      /// Privileges arrive as a '-'-separated token list; "00" grants everything, and an empty
      /// string leaves the list incomplete, so every check fails.
      /// </summary>
      public void Parse(string privileges, string rules)
      {
				string[] tokens;
				
				this.Initialize(rules);

        if (string.IsNullOrEmpty(privileges))
          return;

        // Set to give all privileges....

        if (privileges.Equals("00"))
        {
          this.mAllowAll = true;
          this.mCompleted = true;

          return;
        }

        this.mListIntrn = new List<string>();

				tokens = privileges.Split('-');

				if (tokens != null)
					this.mListIntrn.AddRange(tokens);

        // Sorting is required because the checks below use BinarySearch with the same default
        // comparer.
        this.mListIntrn.Sort();
        this.mCompleted = true;
      }

      public Boolean CanExecute(string token)
      {
        List<string> source;

        if ((this.mCompleted == false) || (string.IsNullOrEmpty(token)))
          return false;

        if (this.mAllowAll == true)
          return true;

        if (this.mListIntrn == null)
          return false;

        // An entry "00:v" grants every token.
        if (this.mListIntrn.BinarySearch("00:v") > -1)
          return true;

        string info;

	      // The view-only suffix is stripped from both sides, so a view-only entry matches here
	      // like a full one. Stripping can change the order, so the list is sorted again.
	      source = this.mListIntrn.Select(item => item.Replace(TOKEN_VIEWONLY, string.Empty)).ToList();
	      source.Sort();

	      info = token.Replace(TOKEN_VIEWONLY, string.Empty);

	      int index = source.BinarySearch(info);

        if (index >= 0)
          return true;

        // These item privileges need an exact entry; they are never granted through a shorter
        // prefix below.
        if (info.Equals(ManagerRights.ItemsPrivileges.KEY) || info.Equals(ManagerRights.ItemsPrivileges.ALLOW_TO_CHANGE_ITEM_ON_HAND_QUANTITY) || info.Equals(ManagerRights.ItemsPrivileges.ALLOW_TO_CHANGE_ITEM_ON_HAND_QUANTITY + ":" + "0"))
          return false;

        // ~index is the insertion point, so every parent entry of the token comes before it;
        // e.g. with "12.3" in the list, the token "12.3.4" is granted by prefix, but "12.34" is not.
        index = ~index;

        if (source.Take(index).Any(item => info.StartsWith(item + ".")))
          return true;

        return false;
      }

      public bool HasViewOnlyAccess(string token)
      {
        string[] nameParts;
        string baseName = string.Empty;
        string viewOnlyWildCard;

        if (string.IsNullOrWhiteSpace(token))
          return false;

	      if (this.mListIntrn == null)
          return false;

        if (this.mListIntrn.BinarySearch("00:v") > -1)
          return true; //if 00 is set, consider as if all owns everything

        // remove :v from token
        token = token.Replace(TOKEN_VIEWONLY, string.Empty);

        // This check verifies that the last part of the security hierarchy for the requested 
        // token is found in the list. So the users need to have the complete :v 
        // for the part he's interested in.
        nameParts = token.Split('.');

	      if (!nameParts.Any())
          return false;

        // Builds each prefix in turn; for "12.3.4" it looks for "12:v", "12.3:v" and "12.3.4:v",
        // and the first hit grants view-only access.
        foreach (string currentPart in nameParts)
        {
          if (string.IsNullOrEmpty(baseName))
            baseName = currentPart;
          else
            baseName = baseName + "." + currentPart;
            
          viewOnlyWildCard = baseName + TOKEN_VIEWONLY;

          if (this.mListIntrn.BinarySearch(viewOnlyWildCard) > -1)
            return true;
        }

        return false;
      }

			public Boolean IsCompleted
			{
				get { return this.mCompleted; }
			}

      #region Private member variables...

      private List<string> mListIntrn;
      private bool mAllowAll; // True if a user can do everything
      private Boolean mCompleted;

      private string mRules;
      #endregion
    }
    #endregion

    #region Constructor...

    public ContextAccessManager(IBusinessContext ctx)
    {
      this.mContext = ctx;
			this.mLooked = new Dictionary<string, DateTime>();      	
    }
    #endregion

    #region Public properties...

    public IBusinessContext Context
    {
      get { return this.mContext; }
    }

    public virtual int UserID
    {
      get { return 0; }
    }

    public virtual string UserCode
    {
      get { return string.Empty; }
    }

    public virtual string UserName
    {
      get { return string.Empty; }
    }

    public virtual string UserEMail
    {
      get { return string.Empty; }
    }

    public virtual bool HasViewOnlyAccess
    {
      get { return false; }
    }

    /// <summary>
    /// Defaults to true, so every Probe succeeds unless a derived class overrides this.
    /// </summary>
    public virtual bool IsSysAdmin
    {
      get { return true; }
    }

    public virtual bool IsAdmin
    {
      get { return true; }
    }
    
    public virtual bool IsAnonymous
    {
      get { return false; }
    }

    public virtual bool IsService
    {
      get { return false; }
    }

    public virtual bool IsDirect
    {
      get { return false; }
    }

    /// <summary>
    /// The licence the server holds; with no licence server there is none.
    /// </summary>
    public virtual LicenseDescriptor ServerLicense
    {
      get { return null; }
    }

    public virtual void ChangePassword(string oldPassword, string newPassword)
    {
    }
    #endregion

    #region Friend properties...

    internal LoginDescriptor Descriptor
    {
      get { return GetDescriptor(); }
    }
    #endregion

    protected virtual LoginDescriptor GetDescriptor()
    {
      return null;
    }

    /// <summary>
    /// Used to synchronize applocation access list with the application server.
    /// </summary>
    internal virtual void SynchronizeAccessList()
    {
    }

    #region Public/Protected/Friend methods...

    /// <summary>
    /// Dropping the rule list and the cache makes the next check reload rights from the server.
    /// </summary>
    protected void Logoff()
    {
      this.mRuleList = null;
      this.mLooked.Clear();
    }

    /// <summary>
    /// Sysadmins pass without a lookup; otherwise the ID is checked as its decimal string.
    /// </summary>
    public virtual Boolean Probe(Int32 appid)
    {
      if (this.IsSysAdmin)
        return true;

      return this.Probe(appid.ToString());
    }

    public virtual bool Probe(string token)
    {
      if (string.IsNullOrEmpty(token))
        return false;

      // Give all roghts to the following kind of users...

      if (this.IsSysAdmin || this.HasViewOnlyAccess)
        return true;

      ApplicationAccessList list;
      string key;

      key = token;

      // Only granted tokens are cached, so a denial is evaluated again on every call.
      if (this.mLooked.ContainsKey(key) == true)
        return true;

      list = this.GetRuleList();


      if (list != null && list.CanExecute(token))
      {
      	// At 100 entries the whole cache is cleared rather than evicting single entries.
      	if (mLooked.Count >= CACHE_SIZE)
      		mLooked.Clear();
       
      	mLooked[key] = DateTime.Now;
        return true;
      }

      return false;
    }

    public virtual bool Probe(int appid, string token)
    {
      if (string.IsNullOrEmpty(token))
        return false;

      // Give all roghts to the following kind of users...

      if (this.IsSysAdmin)
        return true;

      // Unlike Probe(string), view-only users are not given every right here.
      ApplicationAccessList list;
      string key = token;

      if (this.mLooked.ContainsKey(key))
        return true;

      list = this.GetRuleList();


      if (list != null && list.CanExecute(token))
      {
	      if (mLooked.Count >= CACHE_SIZE)
          mLooked.Clear();

	      mLooked[key] = DateTime.Now;

        return true;
      }

      return false;
    }

    public virtual void Deny(rrAccessToken token)
    {
      if (token != null)
        token.Deny();
    }
    #endregion

    #region Private methods...
    /// <summary>
    /// Makes sure that loged-on user's access list for all applications is fetched
    /// from the application server.
    /// </summary>
    private ApplicationAccessList GetRuleList()
    {
			int appRoleId;

			// The list is fetched once and reused until Logoff, even if it stays incomplete; role
			// 0 or a missing role record leaves it incomplete, so null is returned.
			if (this.mRuleList == null)
      {
        this.mRuleList = new ApplicationAccessList();

        appRoleId = this.GetApplicationRole();

        if (appRoleId != 0)
        {
          // This role ID is parsed as "00", granting every token without a server call.
          if (appRoleId == -91933321)
            this.mRuleList.Parse("00", null);
          else
          {
            dorSysAppRole dor;

            dor = (dorSysAppRole)this.Context.Proxy.Get(this.Context, typeof(aoSysAppRole), ParamEncoder.EncodeKey(appRoleId), null);

            if (dor != null)
            {
              // The ":1" form of this privilege is rewritten to the bare token, so it satisfies
              // the exact match in CanExecute.
              dor.Privileges = ((dor.Privileges == null) ? null : dor.Privileges.Replace(ManagerRights.ItemsPrivileges.ALLOW_TO_CHANGE_ITEM_ON_HAND_QUANTITY + ":" + "1", ManagerRights.ItemsPrivileges.ALLOW_TO_CHANGE_ITEM_ON_HAND_QUANTITY));
              this.mRuleList.Parse(dor.Privileges, dor.Rules);
            }
          }
        }
      }

      if (this.mRuleList.IsCompleted == false)
        return null;

      return this.mRuleList;
    }

    protected abstract int GetApplicationRole();
    #endregion

    #region Private member variables...
    private IBusinessContext mContext;
    private ApplicationAccessList mRuleList;
    private Dictionary<String, DateTime> mLooked;
		private const int CACHE_SIZE = 100;
	  #endregion

    public bool CheckHasViewOnlyAccess(string token)
    {
      ApplicationAccessList ruleList;
      ruleList = this.GetRuleList();

      // Returns false while the rule list is not loaded.
      if (ruleList == null)
        return false;

      if (ruleList.HasViewOnlyAccess(token) == true)
        return true;

      return false;
    }

		private const String TOKEN_VIEWONLY = ":v";
  }

	
}
