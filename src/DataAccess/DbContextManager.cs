/*
 * Shares one database transaction among nested data access contexts. The first context created
 * while none is active becomes the root: the manager connects (in autoconnect mode) or checks that
 * a connection is already open, then opens the transaction. Later contexts join it without opening
 * anything. Any disposed context whose rollback flag is set turns off the pending commit.
 * Disposing the root commits or rolls back, resets the state and, in autoconnect mode,
 * disconnects. All state changes happen under one lock.
 */
using System;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
	public class DbContextManager : IDbContextManager
	{
      
      #region Protected members
      /// <summary>
      /// The single provider serves as SQL executor, transaction manager and connection manager for
      /// every context.
      /// </summary>
      protected IDataProvider dataProvider;
      protected IPrimaryKeyHolder primaryKeyHolder;
      /// <summary>
      /// The context that opened the current transaction; null means no transaction is active.
      /// </summary>
      protected IDbAccessContext rootContext;
      #endregion

      #region Ctor
      /// <summary>
      /// Defaults to autoconnect, so the manager opens and closes the connection around each root
      /// context.
      /// </summary>
      public DbContextManager(IDataProvider dataProvider, IPrimaryKeyHolder primaryKeyHolder) : this(dataProvider, primaryKeyHolder, true)
      {      
      }

      public DbContextManager(IDataProvider dataProvider, IPrimaryKeyHolder primaryKeyHolder, bool useAutoconnect)
      {
         if (dataProvider == null) 
         {
            throw new ArgumentNullException("dataProvider");
         }

         if (primaryKeyHolder == null)
         {
            throw new ArgumentNullException("primaryKeyHolder");
         }

         this.dataProvider = dataProvider;
         this.primaryKeyHolder = primaryKeyHolder;
         this.useAutoconnect = useAutoconnect;
      }
      #endregion

      #region IDbContextManager Members
      public IDbAccessContext CreateContext()
      {
         return CreateDbAccessContext();
      }
      #endregion

      #region IDbContextManager Members
      /// <summary>
      /// Starts true and is reset to true after each root is disposed, so one failed unit of work
      /// does not affect the next.
      /// </summary>
      protected bool needToCommit = true;
      private bool useAutoconnect = true;
      /// <summary>
      /// Guards rootContext and needToCommit across threads; the transaction itself is still shared
      /// by every thread using this manager.
      /// </summary>
      protected object locker = new object();

      /// <summary>
      /// True if autoconnect mode is on, otherwise false.
      /// </summary>
      public bool UseAutoconnect
      {
         get
         {
            return useAutoconnect;
         }

         set
         {
            // Changing this while a root context is open changes whether its disposal disconnects;
            // turning it off mid-transaction leaves the connection open.
            useAutoconnect = value;
         }
      }

      /// <summary>
      /// Gets the transaction manager for unit of works.
      /// </summary>
      /// <value>The transaction manager.</value>
      public ITransactionManager TransactionManager
      {
         get 
         {
            // Both properties return the same provider object, which implements both interfaces
            // through IDataProvider.
            return dataProvider;
         }
      }      

      /// <summary>
      /// Gets the connection manager for unit of works.
      /// </summary>
      /// <value>The connection manager.</value>
      public IConnectionManager ConnectionManager
      {
         get 
         {
            return dataProvider;
         }
      }      
      #endregion

      #region Internal methods
      internal void DisposeContext(IDbAccessContext context)
      {
         ProceedContextDisposing(context);
      }

      internal void SetContextError(IDbAccessContext context)
      {
      }
      #endregion

      #region Protected methods
      /// <summary>
      /// Contexts are expected to be disposed innermost first, as nested using blocks do: a
      /// rollback flag reported after the root is gone leaves needToCommit false, and the next
      /// transaction then rolls back.
      /// </summary>
      protected virtual void ProceedContextDisposing(IDbAccessContext context)
      {
         System.Threading.Monitor.Enter(locker);
         try
         {
            if (context.NeedToRollback)
            {
               needToCommit = false;
            }
            // Only disposal of the root ends the transaction; nested contexts only contribute
            // their flag.
            if (context == rootContext)
            {
               try
               {
                  if (needToCommit)
                  {
                     dataProvider.CommitTransaction();
                  }
                  else
                  {
                     dataProvider.RollbackTransaction();
                  }
               }
               finally
               {
                  // Resetting in finally means a commit or rollback that throws still frees the
                  // manager, so the next CreateContext starts a fresh transaction.
                  rootContext = null;
                  needToCommit = true;

                  // A disconnect happens only in autoconnect mode, and also when commit or
                  // rollback throws. Otherwise the caller owns the connection.
                  if (useAutoconnect)
                  {
                     dataProvider.Disconnect();
                  }
               }
            }
         }
         finally
         {
            System.Threading.Monitor.Exit(locker);
         }
      }


      protected virtual IDbAccessContext CreateDbAccessContext()
      {
         System.Threading.Monitor.Enter(locker);
         try
         {
            // The context is built before any connection work; if connecting or opening the
            // transaction fails, it is simply dropped and the manager state is unchanged.
            IDbAccessContext context = DbAccessContext.CreateContext(dataProvider, primaryKeyHolder, this);
            if (rootContext == null)
            {
               if (useAutoconnect)
               {
                  dataProvider.Connect();
               }
               else
               {
                  // Without autoconnect the caller must have connected the provider beforehand, or
                  // creation fails with MPDataProviderException.
                  if (!dataProvider.IsConnected)
                  {
                     throw new MPDataProviderException(CultureStrings.DataProviderNotOpen);
                  }
               }

               try
               {
                  dataProvider.OpenTransaction();
               }
               catch
               {
                  // The connection opened above is closed again, so the next call can connect.
                  if (useAutoconnect)
                  {
                     dataProvider.Disconnect();
                  }
                  throw;
               }
                              
               // Set only after the transaction opened successfully, so a failed open leaves no
               // half-active root behind.
               rootContext = context;
            }

            return context;
         }
         finally
         {
            System.Threading.Monitor.Exit(locker);
         }
      }          
      #endregion
   }
}
