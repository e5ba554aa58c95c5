using System.Collections;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using Xunit;

// The tests share one database and one display, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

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
         return CreateManager(true);
      }

      public static DbContextManager CreateManager(bool useAutoconnect)
      {
         Hashtable parameters = Parameters();
         return new DbContextManager(new DbDataProvider(parameters), new DbPrimaryKeyHolder(parameters), useAutoconnect);
      }

      public static object Scalar(string query, params object[] values)
      {
         DbDataProvider provider = new DbDataProvider(Parameters());
         provider.Connect();
         try
         {
            return provider.GetScalar(Query(query, values));
         }
         finally
         {
            provider.Disconnect();
         }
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
      /// Creates a fresh table ID, NAME, DELFLAG with a T_KEYS counter on its ID, and the rows
      /// (id, name, delflag) given.
      /// </summary>
      public static void CreateTable(string name, params object[] rows)
      {
         DbDataProvider provider = new DbDataProvider(Parameters());
         provider.Connect();
         try
         {
            provider.ExecNonQuery(Query("DROP TABLE IF EXISTS " + name));
            provider.ExecNonQuery(Query("CREATE TABLE " + name + " (ID INTEGER PRIMARY KEY, NAME VARCHAR(50), DELFLAG SMALLINT NOT NULL DEFAULT 0)"));
            provider.ExecNonQuery(Query("DELETE FROM T_KEYS WHERE TABLENAME = ?", name));
            provider.ExecNonQuery(Query("INSERT INTO T_KEYS (TABLENAME, FIELDNAME, KEYVALUE) VALUES (?, 'ID', 0)", name));
            for (int i = 0; i < rows.Length; i += 3)
            {
               provider.ExecNonQuery(Query("INSERT INTO " + name + " (ID, NAME, DELFLAG) VALUES (?, ?, ?)", rows[i], rows[i + 1], rows[i + 2]));
            }
         }
         finally
         {
            provider.Disconnect();
         }
      }
   }
}
