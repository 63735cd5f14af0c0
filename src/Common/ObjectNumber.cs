namespace MELDADEX.APP.Common
{
    /// <summary>
    /// Composes one object number from its parts, ((group * 100 + area) * 1000 + item) * 1000 +
    /// index: 1, 1, 113, 51 gives 101113051.
    /// </summary>
    public static class ObjectNumber
    {
        #region Public

        public static int Create(int group, int area, int item, int index)
        {
            return ((group * 100 + area) * 1000 + item) * 1000 + index;
        }

        #endregion
    }
}
