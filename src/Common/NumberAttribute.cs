using System;

namespace MELDADEX.APP.Common
{
    /// <summary>
    /// Gives a class the object number under which it is cached and stored.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class NumberAttribute : Attribute
    {
        #region Constructor

        public NumberAttribute(int number)
        {
            this.Number = number;
        }

        #endregion

        #region Properties

        public int Number { get; private set; }

        #endregion
    }
}
