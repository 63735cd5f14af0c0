using System;

namespace MELDADEX.APP.Common
{
    /// <summary>
    /// Arguments of a confirm-action event; no member is read.
    /// </summary>
    public class ConfirmActionEventArgs : EventArgs
    {
    }
}
