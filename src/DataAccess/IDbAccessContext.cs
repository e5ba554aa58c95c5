using System;

namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
   /// <summary>
   /// One unit of work; disposing it hands it back to its manager.
   /// </summary>
   public interface IDbAccessContext : ISqlExecutor, IPrimaryKeyHolder, IDisposable
   {
      bool NeedToRollback { get; set; }
   }
}
