/*
 * Runs the data access layer against a real database. It covers DbDataProvider's connection,
 * queries, transactions and schema-table saves; DbContextManager's contexts, which nest into one
 * transaction ended by the outermost; DbPrimaryKeyHolder's key counters; and
 * ConnectionParametersHelper. Tests that write first build their own tables, so they don't depend
 * on each other's rows. NoTransactionProvider is a provider whose transaction cannot begin, used
 * to show that the manager then gives the connection back.
 */
using System;
using System.Collections;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using Xunit;

namespace QuaneRen.MP2003.CommonUnits.Tests
{
   /// <summary>
   /// A provider whose connection opens but whose transaction never begins.
   /// </summary>
   public class NoTransactionProvider : IDataProvider
   {
      /// <summary>
      /// Connect and Disconnect only flip this flag, which lets a test see whether the manager
      /// closed the connection after a failure.
      /// </summary>
      public bool IsConnected { get; private set; }
      public Hashtable ConnectionParameters { get; set; }
      public bool IsInTransaction { get { return false; } }

      public void Connect() { IsConnected = true; }
      public void Disconnect() { IsConnected = false; }
      /// <summary>
      /// Fails with MPDataProviderException, the exception
      /// RootThatFailsToCommitOrToBeginClosesItsConnection expects CreateContext to pass on.
      /// </summary>
      public void OpenTransaction() { throw new MPDataProviderException("No transaction"); }
      public void CommitTransaction() { throw new NotSupportedException(); }
      public void RollbackTransaction() { throw new NotSupportedException(); }
      public DataTable ExecSql(PrepQuery prepQuery, int topCount) { throw new NotSupportedException(); }
      public DataTable ExecSql(PrepQuery prepQuery) { throw new NotSupportedException(); }
      public void UpdateDir(DataTable dir) { throw new NotSupportedException(); }
      public void ExecNonQuery(PrepQuery prepQuery) { throw new NotSupportedException(); }
      public object GetScalar(PrepQuery prepQuery) { throw new NotSupportedException(); }
      public DataTable GetDirSchema(string dirName) { throw new NotSupportedException(); }
      public bool TableExists(string tableName) { throw new NotSupportedException(); }
   }

   public class DataAccessTests
   {
      /// <summary>
      /// The exact message the provider is expected to throw when used before Connect. Tests
      /// compare it character for character, so it must match the provider's text.
      /// </summary>
      const string NotOpen = "Data Provider закрыт";

      [Fact]
      public void ContextCreatesInsertsAndReadsBackAfterCommit()
      {
         DbContextManager manager = Database.CreateManager();
         using (IDbAccessContext context = manager.CreateContext())
         {
            // Dropping the table first lets the test run again on the same database.
            context.ExecNonQuery(Database.Query("DROP TABLE IF EXISTS T_FIRST"));
            context.ExecNonQuery(Database.Query("CREATE TABLE T_FIRST (ID INTEGER PRIMARY KEY, NAME VARCHAR(50))"));
            context.ExecNonQuery(Database.Query("INSERT INTO T_FIRST (ID, NAME) VALUES (?, ?)", 1, "first"));
            DataTable inside = context.ExecSql(Database.Query("SELECT NAME FROM T_FIRST WHERE ID = ?", 1));
            Assert.Equal("first", inside.Rows[0]["NAME"]);
         }

         // A second context sees the row only if disposing the first one committed it.
         using (IDbAccessContext context = manager.CreateContext())
         {
            DataTable after = context.ExecSql(Database.Query("SELECT ID, NAME FROM T_FIRST"));
            Assert.Equal(1, after.Rows.Count);
            Assert.Equal("first", after.Rows[0]["NAME"]);
         }
      }

      [Fact]
      public void ProviderConnectsQueriesAndEndsTransactions()
      {
         // Three rows go in, so the topCount of 2 below returns two of them and the unlimited call
         // returns all three.
         Database.CreateTable("T_PROVIDER", 1, "a", 0, 2, "b", 0, 3, "c", 0);
         DbDataProvider provider = new DbDataProvider(Database.Parameters());
         provider.Connect();
         Assert.True(provider.IsConnected);
         // A second Connect on an open provider is refused rather than ignored.
         Assert.Equal("Data Provider уже открыт", Assert.Throws<MPDataProviderException>(() => provider.Connect()).Message);

         Assert.Equal(2, provider.ExecSql(Database.Query("SELECT * FROM T_PROVIDER"), 2).Rows.Count);
         Assert.Equal(3, provider.ExecSql(Database.Query("SELECT * FROM T_PROVIDER")).Rows.Count);
         Assert.True(provider.TableExists("T_PROVIDER"));
         Assert.False(provider.TableExists("T_ABSENT"));
         // Database errors come back as MPDataProviderException, not as the driver's own exception
         // type.
         Assert.Throws<MPDataProviderException>(() => provider.ExecNonQuery(Database.Query("INSERT INTO T_ABSENT VALUES (1)")));

         provider.OpenTransaction();
         Assert.True(provider.IsInTransaction);
         provider.ExecNonQuery(Database.Query("DELETE FROM T_PROVIDER WHERE ID = ?", 1));
         provider.RollbackTransaction();
         Assert.False(provider.IsInTransaction);
         provider.OpenTransaction();
         provider.ExecNonQuery(Database.Query("DELETE FROM T_PROVIDER WHERE ID = ?", 2));
         provider.CommitTransaction();
         // The delete of ID 1 was rolled back and the delete of ID 2 committed, so IDs 1 and 3
         // remain (count 2) and ID 2 is gone (count 0).
         Assert.Equal(2L, Convert.ToInt64(provider.GetScalar(Database.Query("SELECT COUNT(*) FROM T_PROVIDER WHERE ID IN (?, ?)", 1, 3))));
         Assert.Equal(0L, Convert.ToInt64(provider.GetScalar(Database.Query("SELECT COUNT(*) FROM T_PROVIDER WHERE ID = ?", 2))));

         provider.Disconnect();
         Assert.False(provider.IsConnected);
      }

      [Fact]
      public void ProviderSavesAddedChangedAndDeletedRowsOfASchemaTable()
      {
         // A table with no rows: the schema call must still return its three columns and ID as
         // primary key. The name is compared ignoring case, since the database may return it in
         // lower case.
         Database.CreateTable("T_SAVED");
         DbDataProvider provider = new DbDataProvider(Database.Parameters());
         provider.Connect();
         DataTable table = provider.GetDirSchema("T_SAVED");
         Assert.Equal("T_SAVED", table.TableName);
         Assert.Equal(0, table.Rows.Count);
         Assert.Equal(3, table.Columns.Count);
         Assert.Equal("ID", table.PrimaryKey[0].ColumnName, true);

         table.Rows.Add(1, "one", 0);
         table.Rows.Add(2, "two", 0);
         // The first save inserts both rows. The second must send only the edit of row 0 and the
         // delete of row 1, which works only if the first save left the inserted rows marked
         // unchanged. End state: one row, named uno.
         provider.UpdateDir(table);
         table.Rows[0]["NAME"] = "uno";
         table.Rows[1].Delete();
         provider.UpdateDir(table);

         DataTable saved = provider.ExecSql(Database.Query("SELECT ID, NAME FROM T_SAVED"));
         provider.Disconnect();
         Assert.Equal(1, saved.Rows.Count);
         Assert.Equal("uno", saved.Rows[0]["NAME"]);
      }

      [Fact]
      public void ProviderWithoutConnectionThrowsNotOpen()
      {
         DbDataProvider provider = new DbDataProvider(Database.Parameters());
         // Every member except Connect, Disconnect and IsConnected must refuse to run before
         // Connect, with the same message. The IsInTransaction getter is wrapped in ToString to
         // fit an Action.
         Action[] calls =
         {
            () => provider.OpenTransaction(), () => provider.CommitTransaction(), () => provider.RollbackTransaction(),
            () => provider.IsInTransaction.ToString(), () => provider.ExecSql(Database.Query("SELECT 1"), 1),
            () => provider.ExecSql(Database.Query("SELECT 1")), () => provider.UpdateDir(new DataTable("T_SAVED")),
            () => provider.ExecNonQuery(Database.Query("SELECT 1")), () => provider.GetScalar(Database.Query("SELECT 1")),
            () => provider.GetDirSchema("T_SAVED"), () => provider.TableExists("T_SAVED")
         };
         foreach (Action call in calls)
         {
            Assert.Equal(NotOpen, Assert.Throws<MPDataProviderException>(call).Message);
         }
      }

      [Fact]
      public void NestedContextsShareOneTransactionThatTheRootCommits()
      {
         Database.CreateTable("T_UNIT");
         DbContextManager manager = Database.CreateManager();
         using (IDbAccessContext root = manager.CreateContext())
         {
            // The nested context joins the root's transaction instead of starting its own, and
            // disposing it commits nothing.
            using (IDbAccessContext nested = manager.CreateContext())
            {
               nested.ExecNonQuery(Database.Query("INSERT INTO T_UNIT (ID, NAME) VALUES (?, ?)", 1, "nested"));
            }
            Assert.True(manager.TransactionManager.IsInTransaction);
            // The count is still 0 from Database.Scalar although the nested insert ran, because
            // nothing has been committed yet.
            Assert.Equal(0L, Convert.ToInt64(Database.Scalar("SELECT COUNT(*) FROM T_UNIT")));
            root.ExecNonQuery(Database.Query("INSERT INTO T_UNIT (ID, NAME) VALUES (?, ?)", 2, "root"));
         }
         // Disposing the root committed both inserts and, with autoconnect on, closed the
         // connection, so the count is 2.
         Assert.False(manager.ConnectionManager.IsConnected);
         Assert.Equal(2L, Convert.ToInt64(Database.Scalar("SELECT COUNT(*) FROM T_UNIT")));
      }

      [Fact]
      public void FailureInANestedContextRollsTheWholeBack()
      {
         Database.CreateTable("T_UNDONE");
         DbContextManager manager = Database.CreateManager();
         using (IDbAccessContext root = manager.CreateContext())
         {
            root.ExecNonQuery(Database.Query("INSERT INTO T_UNDONE (ID, NAME) VALUES (?, ?)", 1, "root"));
            using (IDbAccessContext nested = manager.CreateContext())
            {
               // The failed query marks the nested context for rollback. The mark can't be
               // cleared: setting it to false throws.
               Assert.Throws<MPDataProviderException>(() => nested.ExecSql(Database.Query("SELECT * FROM T_ABSENT")));
               Assert.True(nested.NeedToRollback);
               Assert.Throws<ArgumentOutOfRangeException>(() => nested.NeedToRollback = false);
            }
            // The mark stays on the nested context, yet the root's dispose still rolls back
            // everything, including the root's own insert, so the count is 0.
            Assert.False(root.NeedToRollback);
         }
         Assert.Equal(0L, Convert.ToInt64(Database.Scalar("SELECT COUNT(*) FROM T_UNDONE")));
      }

      [Fact]
      public void WithoutAutoconnectTheCallerOwnsTheConnection()
      {
         // With autoconnect off (the false argument), CreateContext needs a connection the caller
         // has opened and otherwise throws the NotOpen message.
         DbContextManager manager = Database.CreateManager(false);
         Assert.Equal(NotOpen, Assert.Throws<MPDataProviderException>(() => manager.CreateContext()).Message);

         manager.ConnectionManager.Connect();
         using (IDbAccessContext context = manager.CreateContext())
         {
            Assert.Equal(1, Convert.ToInt32(context.GetScalar(Database.Query("SELECT 1"))));
         }
         // Disposing the context ended its transaction but left the caller's connection open, so
         // the caller must close it.
         Assert.True(manager.ConnectionManager.IsConnected);
         Assert.False(manager.TransactionManager.IsInTransaction);
         manager.ConnectionManager.Disconnect();
      }

      [Fact]
      public void RootThatFailsToCommitOrToBeginClosesItsConnection()
      {
         DbContextManager manager = Database.CreateManager();
         using (IDbAccessContext context = manager.CreateContext())
         {
            context.ExecNonQuery(Database.Query("DROP TABLE IF EXISTS T_DEFERRED"));
            // A deferred unique constraint lets the duplicate insert through and fails only at
            // commit, which is where Dispose hits it.
            context.ExecNonQuery(Database.Query("CREATE TABLE T_DEFERRED (ID INTEGER UNIQUE DEFERRABLE INITIALLY DEFERRED)"));
         }
         IDbAccessContext failing = manager.CreateContext();
         failing.ExecNonQuery(Database.Query("INSERT INTO T_DEFERRED (ID) VALUES (?), (?)", 1, 1));
         Assert.Throws<MPDataProviderException>(() => failing.Dispose());
         // A root whose commit fails still disconnects, and its uncommitted rows are lost, so the
         // next context counts 0.
         Assert.False(manager.ConnectionManager.IsConnected);
         using (IDbAccessContext context = manager.CreateContext())
         {
            Assert.Equal(0L, Convert.ToInt64(context.GetScalar(Database.Query("SELECT COUNT(*) FROM T_DEFERRED"))));
         }

         // Here beginning the transaction fails inside CreateContext. The provider must be left
         // disconnected even though no context came back.
         NoTransactionProvider provider = new NoTransactionProvider();
         DbContextManager unbegun = new DbContextManager(provider, new DbPrimaryKeyHolder(Database.Parameters()));
         Assert.Throws<MPDataProviderException>(() => unbegun.CreateContext());
         Assert.False(provider.IsConnected);
      }

      [Fact]
      public void KeysAreReservedInOrderOnTheirOwnConnection()
      {
         Database.CreateTable("T_KEYED", 10, "ten", 0);
         DbPrimaryKeyHolder holder = new DbPrimaryKeyHolder(Database.Parameters());
         // The table holds ID 10, yet the first key is 1, because reserving reads only the
         // counter, which starts at 0 here. The next 3 keys are then 2, 3 and 4.
         Assert.Equal(1, holder.ReservePK("T_KEYED", "ID"));
         Assert.Equal(new[] { 2, 3, 4 }, holder.ReservePK("T_KEYED", "ID", 3));
         // NAME has no counter row, so reserving on it throws.
         Assert.Throws<MPDataProviderException>(() => holder.ReservePK("T_KEYED", "NAME"));

         // SyncKeys sets the counter to the largest ID, 10, so the next key is 11.
         holder.SyncKeys();
         DbContextManager manager = Database.CreateManager();
         using (IDbAccessContext context = manager.CreateContext())
         {
            Assert.Equal(11, context.ReservePK("T_KEYED", "ID"));
            // The context rolls back, yet the holder's next key is 12, not 11: a key reserved
            // through a context is not given back on rollback.
            context.NeedToRollback = true;
         }
         Assert.Equal(12, holder.ReservePK("T_KEYED", "ID"));
      }
         /// <summary>
         /// Connection parameters carry every DBParam value under its DBConst key, with the type
         /// stored by its enum name, and a null password is refused. GetDbTypeFromString turns
         /// every enum name back into its value and matches case exactly, so odbc is rejected.
         /// </summary>
         [Fact]
      public void ConnectionParametersCarryTheTypeByName()
      {
         DBParam dbParam = new DBParam();
         dbParam.DBName = "db";
         dbParam.ServerLocation = "server";
         dbParam.DBType = DBType.MSSQL2005;
         dbParam.Login = "login";
         dbParam.Password = "secret";
         System.Collections.Hashtable parameters = ConnectionParametersHelper.CreateConnectionParameters(dbParam);
         Assert.Equal(new object[] { "db", "server", "login", "secret", "MSSQL2005" },
            new[] { parameters[DBConst.dbName], parameters[DBConst.srvLocation], parameters[DBConst.login], parameters[DBConst.psw], parameters[DBConst.dbType] });
         Assert.Throws<ArgumentNullException>(() => ConnectionParametersHelper.CreateConnectionParameters("db", "server", DBType.ODBC, "login", null));

         foreach (DBType dbType in Enum.GetValues(typeof(DBType)))
         {
            Assert.Equal(dbType, ConnectionParametersHelper.GetDbTypeFromString(dbType.ToString()));
         }
         Assert.Throws<ArgumentException>(() => ConnectionParametersHelper.GetDbTypeFromString("odbc"));
      }
   }
}
