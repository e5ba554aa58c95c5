using System.Collections;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CommonUnits.Tests
{
   /// <summary>
   /// The throwaway PostgreSQL that stubs/postgres.sh starts, joined as a caller joins it.
   /// </summary>
   public static class Database
   {
      public static Hashtable Parameters()
      {
         return ConnectionParametersHelper.CreateConnectionParameters("commonunits", "CommonUnits", DBType.ODBC, "postgres", "");
      }

      public static DbContextManager CreateManager()
      {
         Hashtable parameters = Parameters();
         return new DbContextManager(new DbDataProvider(parameters), new DbPrimaryKeyHolder(parameters));
      }

      public static PrepQuery Query(string query, params object[] values)
      {
         QueryParamCollection parameters = new QueryParamCollection();
         foreach (object value in values)
         {
            parameters.Add(value);
         }
         return new PrepQuery(query, parameters);
      }

      /// <summary>
      /// Creates a fresh table ID, NAME, DELFLAG with a T_KEYS counter on its ID.
      /// </summary>
      public static void CreateTable(string name)
      {
         DbDataProvider provider = new DbDataProvider(Parameters());
         provider.Connect();
         try
         {
            provider.ExecNonQuery(Query("DROP TABLE IF EXISTS " + name));
            provider.ExecNonQuery(Query("CREATE TABLE " + name + " (ID INTEGER PRIMARY KEY, NAME VARCHAR(50), DELFLAG SMALLINT NOT NULL DEFAULT 0)"));
            provider.ExecNonQuery(Query("DELETE FROM T_KEYS WHERE TABLENAME = ?", name));
            provider.ExecNonQuery(Query("INSERT INTO T_KEYS (TABLENAME, FIELDNAME, KEYVALUE) VALUES (?, 'ID', 0)", name));
         }
         finally
         {
            provider.Disconnect();
         }
      }
   }
}
