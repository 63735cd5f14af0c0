/*
 * Signature for handlers receiving ConfirmActionEventArgs from a sender object.
 */
#region Using


using MELDADEX.APP.Common;

#endregion Using

namespace MELDADEX.APP.BO
{
    public delegate void ConfirmActionEventHandler(object sender, ConfirmActionEventArgs e);
}
