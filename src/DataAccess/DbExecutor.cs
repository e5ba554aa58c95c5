/*
 * Base for data access classes that run queries through contexts from a context manager. Each call
 * creates and disposes its own context, so it either starts and finishes a transaction or joins
 * one already opened by an outer context. Read queries filter out soft-deleted rows through the
 * DELFLAG column unless the executor was built to load deleted records.
 */
using System;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;
using System.Data;

namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
	/// <summary>
	/// Basic class for database accosing operations
	/// contains CRUD methods
	/// </summary>
	public abstract class DbExecutor
	{
      #region Private members
      private IDbContextManager contextManager;
      /// <summary>
      /// When false, every query built by GetQuery adds a DELFLAG = 0 condition.
      /// </summary>
      private bool loadDeletedRecords;
      #endregion

      #region Ctor

      public DbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
      {         
         if (contextManager == null)
         {
            throw new ArgumentNullException("contextManager");
         }

         this.contextManager = contextManager;
         this.loadDeletedRecords = loadDeletedRecords;
      }

      #endregion

      #region Public methods

      /// <summary>
      /// Inwrapper for Save method of data provider
      /// </summary>
      /// <param name="table">table of data provider</param>
      public void Save(System.Data.DataTable table)
      {
         // A failure in UpdateDir marks the context, so disposing it rolls the save back when this
         // is the root context.
         using (IDbAccessContext context = contextManager.CreateContext())
         {
            context.UpdateDir(table);
         }
      }
      #endregion
      #region Properties members
      protected IDbContextManager ContextManager
      {
         get { return contextManager; }
      }

      protected bool LoadDeletedRecords
      {
         get  { return loadDeletedRecords;  }
      } 
      #endregion

      #region CRUD methods

      protected System.Data.DataTable ExecSql(string select, string where, QuaneRen.MP2003.DataProviders.QueryParamCollection parameters, int topCount)
      {
         using (IDbAccessContext context = this.ContextManager.CreateContext())
         {
            // The table is returned after the context is disposed; when this is the root context,
            // that disposal commits and, in autoconnect mode, disconnects before the caller sees
            // the data.
            return context.ExecSql(GetQuery(select, where, parameters), topCount);
         }
      }


      protected System.Data.DataTable ExecSql(string select, string where, QueryParamCollection parameters)
      {
         using (IDbAccessContext context = this.ContextManager.CreateContext())
         {
            return context.ExecSql(GetQuery(select, where, parameters));
         }
      }

      /// <summary>
      /// Appends the filter: where "ID = 5" gives "select where (ID = 5) AND DELFLAG = 0"; an empty
      /// where gives "select where DELFLAG = 0"; with deleted records loaded, an empty where leaves
      /// select unchanged.
      /// </summary>
      private PrepQuery GetQuery(string select, string where, QueryParamCollection parameters)
      {
         string condition = "";
         if (loadDeletedRecords)
         {
            condition = where;
         }
         else
         {
            if (string.IsNullOrEmpty(where))
            {
               condition = string.Format("{0} = 0", DataMapperHelper.DelFlag);                  
            }
            else
            {
               // The parentheses keep an OR in the caller's condition inside the filter: "A = 1 OR
               // B = 2" becomes "(A = 1 OR B = 2) AND DELFLAG = 0".
               condition = string.Format("({0}) AND {1} = 0", where, DataMapperHelper.DelFlag);   
            }
         }

         string query = select;
         if (!string.IsNullOrEmpty(condition))
         {
            // select must not already carry its own where clause, since a second one is appended
            // here.
            query = string.Format("{0} where {1}", query, condition);
         }

         return new PrepQuery(query, parameters);
      } 
      #endregion      
   }
}
