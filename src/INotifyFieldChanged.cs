/*
 * Objects raising FieldChanged events through the FieldChangedEventHandler delegate declared
 * alongside.
 */
#region Using


#endregion Using

namespace MELDADEX.APP.BO
{
    public interface INotifyFieldChanged
    {
        event FieldChangedEventHandler FieldChanged;
    }
}
