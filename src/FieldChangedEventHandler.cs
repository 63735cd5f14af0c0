/*
 * Handler signature raised through INotifyFieldChanged.FieldChanged with FieldChangedEventArgs.
 */
#region Using


#endregion Using

namespace MELDADEX.APP.BO
{
    public delegate void FieldChangedEventHandler(object sender, FieldChangedEventArgs e);
}
