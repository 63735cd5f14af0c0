/*
 * Handler signature for record-change notifications carrying RecordChangedEventArgs from a sender.
 */
#region Using


#endregion Using

namespace MELDADEX.APP.BO
{
    public delegate void RecordChangedEventHandler(object sender, RecordChangedEventArgs e);
}
