namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
   /// <summary>
   /// Creates the units of work that share one transaction.
   /// </summary>
   public interface IDbContextManager
   {
      IDbAccessContext CreateContext();

      bool UseAutoconnect { get; set; }

      ITransactionManager TransactionManager { get; }

      IConnectionManager ConnectionManager { get; }
   }
}
