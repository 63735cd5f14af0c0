using System;

namespace MELDADEX.APP.Common
{
    /// <summary>
    /// Makes caches and the keys objects are cached under. A type with a NumberAttribute is keyed
    /// by its number, so a reset by that number reaches it.
    /// </summary>
    public static class MiniCacheManager
    {
        #region Public

        public static MiniCache Create(string name, int size, int minutes)
        {
            return new MiniCache(name, size, minutes);
        }

        public static string GetKey(Type type)
        {
            NumberAttribute number = GetNumber(type);

            if (number != null)
                return GetKey(number.Number);

            return type.FullName;
        }

        public static string GetKey(int number)
        {
            return "#" + number.ToString();
        }

        public static string GetShortKey(Type type)
        {
            NumberAttribute number = GetNumber(type);

            if (number != null)
                return GetKey(number.Number);

            return type.Name;
        }

        #endregion

        #region Private

        private static NumberAttribute GetNumber(Type type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            return (NumberAttribute)Attribute.GetCustomAttribute(type, typeof(NumberAttribute), false);
        }

        #endregion
    }
}
