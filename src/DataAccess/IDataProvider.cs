namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
   /// <summary>
   /// A connection with its transaction and the queries that run on it.
   /// </summary>
   public interface IDataProvider : ITransactionManager, IConnectionManager, ISqlExecutor
   {
   }
}
