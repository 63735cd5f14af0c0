using System;

namespace MELDADEX.APP.Core
{
    /// <summary>
    /// Raised when a value breaks a business rule.
    /// </summary>
    public class ValidationException : Exception
    {
        public ValidationException(string message)
            : base(message)
        {
        }
    }
}
