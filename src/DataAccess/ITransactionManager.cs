/*
 * Opens, commits or rolls back a transaction and tells whether one is open.
 */
namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
   public interface ITransactionManager
   {
      void OpenTransaction();

      void CommitTransaction();

      void RollbackTransaction();

      bool IsInTransaction { get; }
   }
}
