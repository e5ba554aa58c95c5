using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using Xunit;

namespace QuaneRen.MP2003.CommonUnits.Tests
{
   public class DataAccessTests
   {
      [Fact]
      public void ContextCreatesInsertsAndReadsBackAfterCommit()
      {
         DbContextManager manager = Database.CreateManager();
         using (IDbAccessContext context = manager.CreateContext())
         {
            context.ExecNonQuery(Database.Query("DROP TABLE IF EXISTS T_FIRST"));
            context.ExecNonQuery(Database.Query("CREATE TABLE T_FIRST (ID INTEGER PRIMARY KEY, NAME VARCHAR(50))"));
            context.ExecNonQuery(Database.Query("INSERT INTO T_FIRST (ID, NAME) VALUES (?, ?)", 1, "first"));
            DataTable inside = context.ExecSql(Database.Query("SELECT NAME FROM T_FIRST WHERE ID = ?", 1));
            Assert.Equal("first", inside.Rows[0]["NAME"]);
         }

         using (IDbAccessContext context = manager.CreateContext())
         {
            DataTable after = context.ExecSql(Database.Query("SELECT ID, NAME FROM T_FIRST"));
            Assert.Equal(1, after.Rows.Count);
            Assert.Equal("first", after.Rows[0]["NAME"]);
         }
      }
   }
}
