/*
 * Transaction hooks: begin with a TransactionCtx, then either roll back or commit.
 */
namespace MELDADEX.APP.BO
{
    public interface ITransactionalObject
    {
        void BeginTransaction(TransactionCtx ctx);
        void RollbackTransaction();
        void CommitTransaction();
    }
}
