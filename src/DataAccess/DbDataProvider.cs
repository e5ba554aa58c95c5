using System;
using System.Collections;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.CommonUnits.DataAccess
{

   /// <summary>
   /// Every operation requires an open connection and throws MPDataProviderException if there is
   /// none. Underlying errors are logged and rewrapped the same way.
   /// </summary>
   public class DbDataProvider : IDataProvider
	{
      #region Private members
      private IMPDataBase localDB;
      private IMPDbCommandExecuter localExecuter;
      private Hashtable connectionParameters;

      #endregion

      #region Ctor

      /// <summary>
      /// One mediator object supplies both the database interface and the command executer, so both
      /// work on the same connection.
      /// </summary>
      public DbDataProvider()
      {         
         MPBaseMediator mediator = new MPBaseMediator();
         localDB = mediator;
         localExecuter = mediator;
      }

      /// <summary>
      /// The parameterless constructor leaves ConnectionParameters null. They must be set before
      /// Connect.
      /// </summary>
      public DbDataProvider(Hashtable connectionParameters) : this()
      {         
         if (connectionParameters == null)
         {
            throw new ArgumentNullException("connectionParameters");
         }
         this.connectionParameters = connectionParameters;
      }
      
      #endregion
      #region ITransactionManager Members
      /// <summary>
      /// Opens the transaction.
      /// </summary>
      public void OpenTransaction()
      {
         // The transaction methods check the connection first, so calling them before Connect
         // fails with DataProviderNotOpen and not with an error from a lower layer.
         if (!this.IsConnected)
         {
            throw new MPDataProviderException(CultureStrings.DataProviderNotOpen);
         }
         try
         {
            localDB.BeginTransaction();
         }
         catch (Exception er)
         {
            Log.Write(er, this);
            throw new MPDataProviderException(er.Message, er);
         }
      }

      /// <summary>
      /// Commits the transaction.
      /// </summary>
      public void CommitTransaction()
      {
         if (!this.IsConnected)
         {
            throw new MPDataProviderException(CultureStrings.DataProviderNotOpen);
         }
         try
         {
            // true ends the transaction with a commit and false with a rollback. See
            // RollbackTransaction.
            localDB.EndTransaction(true);
         }
         catch (Exception er)
         {
            Log.Write(er, this);
            throw new MPDataProviderException(er.Message, er);
         }
      }

      /// <summary>
      /// Rollbacks the transaction.
      /// </summary>
      public void RollbackTransaction()
      {
         if (!this.IsConnected)
         {
            throw new MPDataProviderException(CultureStrings.DataProviderNotOpen);
         }
         try
         {
            localDB.EndTransaction(false);
         }
         catch (Exception er)
         {
            Log.Write(er, this);
            throw new MPDataProviderException(er.Message, er);
         }
      }


      /// <summary>
      /// Even this read-only check throws when no connection is open. It does not return false.
      /// </summary>
      public bool IsInTransaction
      {
         get 
         {
            if (!this.IsConnected)
            {
               throw new MPDataProviderException(CultureStrings.DataProviderNotOpen);
            }
            try
            {
               return localDB.InTransaction();
            }
            catch (Exception er)
            {
               Log.Write(er, this);
               throw new MPDataProviderException(er.Message, er);
            }
         }
      }
      #endregion

      #region ISqlExecutor Members
      /// <summary>
      /// Executes the SQL script contained in prepared query and returns the result as a Dir
      /// </summary>
      /// <param name="prepQuery">Prepared query with commmand text and optionally parameters.</param>
      /// <param name="topCount">Number of records we want to get from query.</param>
      /// <returns>The result as a DataTable.</returns>
      public DataTable ExecSql(PrepQuery prepQuery, int topCount)
      {
         if (!IsConnected)
         {
            throw new MPDataProviderException(CultureStrings.DataProviderNotOpen);
         }

         try
         {
            // topCount limits how many rows come back. The other overload passes false in place of
            // a count.
            return localDB.GetDir(prepQuery, topCount);
         }
         catch (Exception er)
         {
            Log.Write(er, this);
            throw new MPDataProviderException(er.Message, er);
         }        
      }

      /// <summary>
      /// Executes the SQL script contained in prepared query and returns the result as a Dir
      /// </summary>
      /// <param name="prepQuery">Prepared query with commmand text and optionally parameters.</param>
      /// <returns>The result as a DataTable.</returns>
      public DataTable ExecSql(PrepQuery prepQuery)
      {
         if (!IsConnected)
         {
            throw new MPDataProviderException(CultureStrings.DataProviderNotOpen);
         }

         try
         {
            return localDB.GetDir(prepQuery, false);
         }
         catch (Exception er)
         {
            Log.Write(er, this);
            throw new MPDataProviderException(er.Message, er);
         }
      }

      #endregion 

      #region IDataProvider Members
      /// <summary>
      /// Saves the table to the specified dictionary.
      /// </summary>
      /// <param name="dir">The table to be saved.</param>
      /// <exception cref="MPDataProviderException">In the case of any error saving the table. In this case
      /// any changes are rejected.
      ///</exception>
      public void UpdateDir(DataTable dir)
      {
         if (!IsConnected)
         {
            throw new MPDataProviderException(CultureStrings.DataProviderNotOpen);
         }
         try
         {
            localDB.UpdateDir(dir);
         }
         catch (Exception er)
         {
            Log.Write(er, this);
            throw new MPDataProviderException(er.Message, er);
         }
      }

      /// <summary>
      /// Executes the SQL statement that doesn't return a result set (inserting, updating, deleting, etc.).
      /// </summary>
      /// <param name="prepQuery">Prepared query with commmand text and optionally parameters.</param>
      public void ExecNonQuery(PrepQuery prepQuery)
      {
         if (!IsConnected)
         {
            throw new MPDataProviderException(CultureStrings.DataProviderNotOpen);
         }

         try
         {
            localExecuter.ExecuteNonQuery(prepQuery);
         }
         catch (Exception er)
         {
            Log.Write(er, this);
            throw new MPDataProviderException(er.Message, er);
         }
      }
      

      public object GetScalar(PrepQuery prepQuery)
      {
         if (!IsConnected)
         {
            throw new MPDataProviderException(CultureStrings.DataProviderNotOpen);
         }

         try
         {
            return localExecuter.GetScalar(prepQuery);
         }
         catch (Exception er)
         {
            Log.Write(er, this);
            throw new MPDataProviderException(er.Message, er);
         }
      }

      public DataTable GetDirSchema(string dirName)
      {
         // A null name is rejected before the connection check. The caller then gets
         // ArgumentNullException, not a provider error.
         if (dirName == null) 
         {
            throw new ArgumentNullException("dirName");
         }
         if (!IsConnected)
         {
            throw new MPDataProviderException(CultureStrings.DataProviderNotOpen);
         }

         try
         {
            return localDB.GetDirSchema(dirName);
         }
         catch (Exception er)
         {
            Log.Write(er, this);
            throw new MPDataProviderException(er.Message, er);
         }
      }

      public bool TableExists(string tableName)
      {
         if (tableName == null) 
         {
            throw new ArgumentNullException("tableName");
         }
         if (!IsConnected)
         {
            throw new MPDataProviderException(CultureStrings.DataProviderNotOpen);
         }

         try
         {
            return localDB.HasDir(tableName);
         }
         catch (Exception er)
         {
            Log.Write(er, this);
            throw new MPDataProviderException(er.Message, er);
         }
      }
      #endregion

      #region IConnectionManager Members
      /// <summary>
      /// Makes an attempt to reconnect to the database. It's an optional method that could be
      /// implement for connection providing solutions. Usually, the connection to the database is
      /// opened and closed automatically in transactions.
      /// </summary>
      /// <exception cref="MPDataProviderException" />
      public void Connect()
      {
         // Throws if a connection is already open. Callers must Disconnect before they connect
         // again.
         if (IsConnected)
         {
            throw new MPDataProviderException(CultureStrings.DataProviderAlreadyOpen);
         }
         try
         {
            // These flags differ from the ones the key holder uses.
            localDB.Open(ConnectionParameters, true, false);
         }
         catch (Exception er)
         {
            Log.Write(er, this);
            throw new MPDataProviderException(er.Message, er);
         }         
      }

      /// <summary>
      /// Closes the opened connection to the database.
      /// Note: The ADO.NET database  providers usually perform closing of the physical connection
      /// with the respect to the connection pooling. The real connection to the database will not be
      /// closed while there is an active connection pool.
      /// </summary>
      public void Disconnect()
      {
         // Can be called safely when not connected, since no state check is made here.
         if (localDB != null)
         {
            localDB.Close();
         }
      }

      /// <summary>
      /// Returns true if there is currently an already opened connection to the database which is
      /// probably able to execute queries, getting data from the base and provide transaction
      /// management functions. 
      /// This is a property of the ADO.NET connection that discovers the connection state by executing
      /// the respective method.
      /// </summary>
      public bool IsConnected
      {
         get
         {
            return localDB != null && localDB.IsOpened();
         }
      }

      /// <summary>
      /// Can be replaced at any time. The new value takes effect on the next Connect.
      /// </summary>
      public Hashtable ConnectionParameters
      {
         get { return connectionParameters;  }
         set { connectionParameters = value; }
      }      
      #endregion
   }
}
