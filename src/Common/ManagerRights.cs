namespace MELDADEX.APP.Common
{
    /// <summary>
    /// Privilege tokens, in the dotted form of the access lists.
    /// </summary>
    public static class ManagerRights
    {
        #region Nested types

        public static class ItemsPrivileges
        {
            public const string KEY = "10.3";
            public const string ALLOW_TO_CHANGE_ITEM_ON_HAND_QUANTITY = KEY + ".7";
        }

        #endregion
    }
}
