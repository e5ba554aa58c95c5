/*
 * Forwards each query and key reservation of one unit of work to a shared SQL executor and primary
 * key holder. A failing call is logged, marks the context for rollback and is rethrown unchanged.
 * Disposing the context reports back to the DbContextManager that created it, which decides
 * whether the shared transaction commits or rolls back.
 */
using System;
using QuaneRen.MP2003.DataProviders;
using System.Data;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
	public class DbAccessContext : IDbAccessContext
	{
      #region Protected members
      /// <summary>
      /// The manager passes its data provider as this executor, so every context it creates shares
      /// one connection and transaction.
      /// </summary>
      protected ISqlExecutor sqlExecutor;
      protected IPrimaryKeyHolder primaryKeyHolder;
      protected DbContextManager manager;
      /// <summary>
      /// One-way flag, read by the manager when the context is disposed.
      /// </summary>
      protected bool needToRollback = false;
      #endregion

      #region Internal method
      /// <summary>
      /// The only creation path besides subclassing, since the constructor is protected; it keeps
      /// each context tied to a manager.
      /// </summary>
      internal static DbAccessContext CreateContext(ISqlExecutor sqlExecutor, IPrimaryKeyHolder primaryKeyHolder, DbContextManager manager)
      {
         return new DbAccessContext(sqlExecutor, primaryKeyHolder, manager);
      }
      #endregion

      #region Protected ctor
      protected DbAccessContext(ISqlExecutor sqlExecutor, IPrimaryKeyHolder primaryKeyHolder, DbContextManager manager)
      {
         // All three dependencies are required because every member dereferences one of them
         // without checking.
         if (sqlExecutor == null) 
         {
            throw new ArgumentNullException("sqlExecutor");
         }

         if (primaryKeyHolder == null)
         {
            throw new ArgumentNullException("primaryKeyHolder");
         }

         
         if (manager == null)
         {
            throw new ArgumentNullException("manager");
         }
         this.sqlExecutor = sqlExecutor;
         this.primaryKeyHolder = primaryKeyHolder;
         this.manager = manager;
      }
      #endregion

      #region IDbAccessContext Members
      /// <summary>
      /// The flag can only be raised: setting false throws ArgumentOutOfRangeException, so once any
      /// call fails, or a caller asks for rollback, the context stays marked.
      /// </summary>
      public bool NeedToRollback
      {
         set 
         { 
            if (!value)
            {
               throw new ArgumentOutOfRangeException();
            }

            needToRollback = value; 
         }
         get { return needToRollback;  }
      }   
      #endregion

      #region IDisposable Members
      public virtual void Dispose()
      {
         // Disposal does not close anything itself; the manager commits, rolls back or does
         // nothing depending on whether this is the root context.
         manager.DisposeContext(this);
      }

      #endregion      

      #region ISqlExecutor Members
      public System.Data.DataTable ExecSql(QuaneRen.MP2003.DataProviders.PrepQuery prepQuery, int topCount)
      {
         try
         {
            return sqlExecutor.ExecSql(prepQuery, topCount);
         }
         catch (Exception er)
         {
            // Logging happens here before the flag is raised, and the bare throw keeps the
            // original exception and stack for the caller.
            Log.Write(er, this);
            // Raising the flag makes the enclosing root transaction roll back even if the caller
            // catches the rethrown exception.
            this.needToRollback = true;
            throw;
         }
      }

      public System.Data.DataTable ExecSql(QuaneRen.MP2003.DataProviders.PrepQuery prepQuery)
      {
         try
         {
            return sqlExecutor.ExecSql(prepQuery);
         }
         catch (Exception er)
         {
            Log.Write(er, this);
            this.needToRollback = true;
            throw;
         }
      }

      public void UpdateDir(System.Data.DataTable dir)
      {
         try
         {
            sqlExecutor.UpdateDir(dir);
         }
         catch (Exception er)
         {
            Log.Write(er, this);
            this.needToRollback = true;
            throw;
         }
      }

      public void ExecNonQuery(QuaneRen.MP2003.DataProviders.PrepQuery prepQuery)
      {
         try
         {
            sqlExecutor.ExecNonQuery(prepQuery);
         }
         catch (Exception er)
         {
            Log.Write(er, this);
            this.needToRollback = true;
            throw;
         }
      }

      public object GetScalar(QuaneRen.MP2003.DataProviders.PrepQuery prepQuery)
      {
         try
         {
            return sqlExecutor.GetScalar(prepQuery);
         }
         catch (Exception er)
         {
            Log.Write(er, this);
            this.needToRollback = true;
            throw;
         }
      }

      public System.Data.DataTable GetDirSchema(string dirName)
      {
         try
         {
            return sqlExecutor.GetDirSchema(dirName);
         }
         catch (Exception er)
         {
            Log.Write(er, this);
            this.needToRollback = true;
            throw;
         }
      }

      public bool TableExists(string tableName)
      {
         try
         {
            return sqlExecutor.TableExists(tableName);
         }
         catch (Exception er)
         {
            Log.Write(er, this);
            this.needToRollback = true;
            throw;
         }
      }
      #endregion

      #region IPrimaryKeyHolder Members
      /// <summary>
      /// Key operations follow the same rule as the SQL calls: a failure marks the transaction for
      /// rollback.
      /// </summary>
      public void SyncKeys()
      {
         try
         {
            primaryKeyHolder.SyncKeys();
         }
         catch (Exception er)
         {
            Log.Write(er, this);
            this.needToRollback = true;
            throw;
         }
      }

      public int[] ReservePK(string tableName, string fieldName, int count)
      {
         try
         {
            return primaryKeyHolder.ReservePK(tableName, fieldName, count);
         }
         catch (Exception er)
         {
            Log.Write(er, this);
            this.needToRollback = true;
            throw;
         }
      }

      public int ReservePK(string tableName, string fieldName)
      {
         try
         {
            return primaryKeyHolder.ReservePK(tableName, fieldName);
         }
         catch (Exception er)
         {
            Log.Write(er, this);
            this.needToRollback = true;
            throw;
         }
      }
      #endregion
   }
}
