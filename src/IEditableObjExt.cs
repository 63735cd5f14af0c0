/*
 * Lets an editable object report through IsCommitted whether it is committed.
 */
namespace MELDADEX.APP.BO
{
    public interface IEditableObjExt
    {
        bool IsCommitted();
    }
}
