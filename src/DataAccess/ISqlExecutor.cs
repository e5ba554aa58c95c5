using System.Data;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
   /// <summary>
   /// Runs queries and saves tables on the current connection.
   /// </summary>
   public interface ISqlExecutor
   {
      DataTable ExecSql(PrepQuery prepQuery, int topCount);

      DataTable ExecSql(PrepQuery prepQuery);

      void UpdateDir(DataTable dir);

      void ExecNonQuery(PrepQuery prepQuery);

      object GetScalar(PrepQuery prepQuery);

      DataTable GetDirSchema(string dirName);

      bool TableExists(string tableName);
   }
}
