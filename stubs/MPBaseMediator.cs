// Stand-in for the database mediator of the maker's QuaneRen.MP2003.DataProviders library. It
// works over one System.Data.Odbc connection; the other database types don't run here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DataProviders
{
   public class MPBaseMediator : IMPDataBase, IMPDbCommandExecuter, IMPBaseKeysHolder
   {
      private OdbcConnection connection;
      private OdbcTransaction transaction;

      #region IMPDataBase Members
      /// <summary>
      /// The two options are taken and left be: the callers give them no meaning here.
      /// </summary>
      public void Open(Hashtable connectionParameters, bool firstOption, bool secondOption)
      {
         if (connectionParameters == null)
         {
            throw new ArgumentNullException("connectionParameters");
         }
         string dbType = Convert.ToString(connectionParameters[DBConst.dbType]);
         if (dbType != DBType.ODBC.ToString())
         {
            throw new NotSupportedException("Database type is not supported: " + dbType);
         }

         OdbcConnection newConnection = new OdbcConnection(string.Format("DSN={0};Database={1};UID={2};PWD={3}",
            connectionParameters[DBConst.srvLocation], connectionParameters[DBConst.dbName],
            connectionParameters[DBConst.login], connectionParameters[DBConst.psw]));
         newConnection.Open();
         connection = newConnection;
      }

      public void Close()
      {
         if (connection != null)
         {
            // Closing the connection rolls back a transaction left open.
            connection.Close();
            connection = null;
         }
         transaction = null;
      }

      public bool IsOpened()
      {
         return connection != null && connection.State == ConnectionState.Open;
      }

      public void BeginTransaction()
      {
         if (transaction != null)
         {
            throw new InvalidOperationException("A transaction is already open.");
         }
         transaction = connection.BeginTransaction();
      }

      public void EndTransaction(bool commit)
      {
         if (transaction == null)
         {
            throw new InvalidOperationException("No transaction is open.");
         }
         try
         {
            if (commit)
            {
               transaction.Commit();
            }
            else
            {
               transaction.Rollback();
            }
         }
         finally
         {
            transaction = null;
         }
      }

      public bool InTransaction()
      {
         return transaction != null;
      }

      public DataTable GetDir(PrepQuery prepQuery, int topCount)
      {
         DataTable table = new DataTable();
         using (OdbcDataAdapter adapter = new OdbcDataAdapter(CreateCommand(prepQuery)))
         {
            adapter.Fill(0, topCount, table);
         }
         return table;
      }

      /// <summary>
      /// Returns every row; the option is left be.
      /// </summary>
      public DataTable GetDir(PrepQuery prepQuery, bool option)
      {
         DataTable table = new DataTable();
         using (OdbcDataAdapter adapter = new OdbcDataAdapter(CreateCommand(prepQuery)))
         {
            adapter.Fill(table);
         }
         return table;
      }

      /// <summary>
      /// Writes the added, changed and deleted rows to the table named by dir.TableName, by its
      /// primary key.
      /// </summary>
      public void UpdateDir(DataTable dir)
      {
         if (dir == null)
         {
            throw new ArgumentNullException("dir");
         }
         using (OdbcDataAdapter adapter = new OdbcDataAdapter(CreateCommand(new PrepQuery("SELECT * FROM " + dir.TableName, null))))
         using (OdbcCommandBuilder builder = new OdbcCommandBuilder(adapter))
         {
            adapter.InsertCommand = builder.GetInsertCommand();
            adapter.UpdateCommand = builder.GetUpdateCommand();
            adapter.DeleteCommand = builder.GetDeleteCommand();
            adapter.InsertCommand.Transaction = transaction;
            adapter.UpdateCommand.Transaction = transaction;
            adapter.DeleteCommand.Transaction = transaction;
            adapter.Update(dir);
         }
      }

      /// <summary>
      /// An empty table of that name with the table's columns and primary key.
      /// </summary>
      public DataTable GetDirSchema(string dirName)
      {
         DataTable table = new DataTable(dirName);
         using (OdbcDataAdapter adapter = new OdbcDataAdapter(CreateCommand(new PrepQuery("SELECT * FROM " + dirName + " WHERE 1 = 0", null))))
         {
            adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            adapter.Fill(table);
         }
         return table;
      }

      public bool HasDir(string dirName)
      {
         QueryParamCollection parameters = new QueryParamCollection();
         parameters.Add(dirName);
         object count = GetScalar(new PrepQuery("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = current_schema() AND lower(table_name) = lower(?)", parameters));
         return Convert.ToInt32(count) > 0;
      }
      #endregion

      #region IMPDbCommandExecuter Members
      public void ExecuteNonQuery(PrepQuery prepQuery)
      {
         using (OdbcCommand command = CreateCommand(prepQuery))
         {
            command.ExecuteNonQuery();
         }
      }

      public object GetScalar(PrepQuery prepQuery)
      {
         using (OdbcCommand command = CreateCommand(prepQuery))
         {
            return command.ExecuteScalar();
         }
      }
      #endregion

      #region IMPBaseKeysHolder Members
      /// <summary>
      /// Sets each counter of T_KEYS to the largest key now in its table, 0 for an empty table.
      /// </summary>
      public void SyncKeys()
      {
         RunInTransaction(delegate
         {
            DataTable keys = GetDir(new PrepQuery("SELECT TABLENAME, FIELDNAME FROM T_KEYS", null), false);
            foreach (DataRow row in keys.Rows)
            {
               string tableName = row["TABLENAME"].ToString().Trim();
               string fieldName = row["FIELDNAME"].ToString().Trim();
               object maxValue = GetScalar(new PrepQuery(string.Format("SELECT MAX({0}) FROM {1}", fieldName, tableName), null));
               ExecuteNonQuery(KeyQuery("UPDATE T_KEYS SET KEYVALUE = ? WHERE TABLENAME = ? AND FIELDNAME = ?",
                  maxValue == DBNull.Value ? 0 : Convert.ToInt32(maxValue), tableName, fieldName));
            }
         });
      }

      /// <summary>
      /// Raises the counter by count and returns the count keys after its old value, in order.
      /// </summary>
      public int[] ReservePK(string tableName, string fieldName, int count)
      {
         int lastKey = 0;
         RunInTransaction(delegate
         {
            using (OdbcCommand command = CreateCommand(KeyQuery("UPDATE T_KEYS SET KEYVALUE = KEYVALUE + ? WHERE TABLENAME = ? AND FIELDNAME = ?", count, tableName, fieldName)))
            {
               if (command.ExecuteNonQuery() == 0)
               {
                  throw new InvalidOperationException(string.Format("No key counter for {0}.{1} in T_KEYS.", tableName, fieldName));
               }
            }
            lastKey = Convert.ToInt32(GetScalar(KeyQuery("SELECT KEYVALUE FROM T_KEYS WHERE TABLENAME = ? AND FIELDNAME = ?", tableName, fieldName)));
         });

         int[] keys = new int[count];
         for (int i = 0; i < count; i++)
         {
            keys[i] = lastKey - count + 1 + i;
         }
         return keys;
      }

      public int ReservePK(string tableName, string fieldName)
      {
         return ReservePK(tableName, fieldName, 1)[0];
      }
      #endregion

      #region Private methods
      private OdbcCommand CreateCommand(PrepQuery prepQuery)
      {
         if (prepQuery == null)
         {
            throw new ArgumentNullException("prepQuery");
         }
         if (!IsOpened())
         {
            throw new InvalidOperationException("The connection is not open.");
         }

         OdbcCommand command = connection.CreateCommand();
         command.CommandText = prepQuery.Query;
         command.Transaction = transaction;
         if (prepQuery.Parameters != null)
         {
            foreach (object value in prepQuery.Parameters)
            {
               command.Parameters.Add(new OdbcParameter("p" + command.Parameters.Count, value ?? DBNull.Value));
            }
         }
         return command;
      }

      private static PrepQuery KeyQuery(string query, params object[] values)
      {
         QueryParamCollection parameters = new QueryParamCollection();
         foreach (object value in values)
         {
            parameters.Add(value);
         }
         return new PrepQuery(query, parameters);
      }

      /// <summary>
      /// Runs the work in the open transaction, or in one of its own that it commits.
      /// </summary>
      private void RunInTransaction(Action work)
      {
         if (InTransaction())
         {
            work();
            return;
         }

         BeginTransaction();
         try
         {
            work();
         }
         catch
         {
            EndTransaction(false);
            throw;
         }
         EndTransaction(true);
      }
      #endregion
   }
}
