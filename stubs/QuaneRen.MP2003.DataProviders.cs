// Stand-in for the maker's QuaneRen.MP2003.DataProviders library: only the members that the
// library calls. MPBaseMediator.cs holds its database mediator.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Data;

namespace QuaneRen.MP2003.DataProviders
{
   /// <summary>
   /// Parameter values, bound in order to the ? markers of the query.
   /// </summary>
   public class QueryParamCollection : Collection<object>
   {
   }

   /// <summary>
   /// A query text with its parameter values; the values may be null.
   /// </summary>
   public class PrepQuery
   {
      private string query;
      private QueryParamCollection parameters;

      public PrepQuery(string query, QueryParamCollection parameters)
      {
         if (query == null)
         {
            throw new ArgumentNullException("query");
         }
         this.query = query;
         this.parameters = parameters;
      }

      public string Query
      {
         get { return query; }
      }

      public QueryParamCollection Parameters
      {
         get { return parameters; }
      }
   }

   public interface IMPDataBase
   {
      void Open(Hashtable connectionParameters, bool firstOption, bool secondOption);
      void Close();
      bool IsOpened();
      void BeginTransaction();
      void EndTransaction(bool commit);
      bool InTransaction();
      DataTable GetDir(PrepQuery prepQuery, int topCount);
      DataTable GetDir(PrepQuery prepQuery, bool option);
      void UpdateDir(DataTable dir);
      DataTable GetDirSchema(string dirName);
      bool HasDir(string dirName);
   }

   public interface IMPDbCommandExecuter
   {
      void ExecuteNonQuery(PrepQuery prepQuery);
      object GetScalar(PrepQuery prepQuery);
   }

   public interface IMPBaseKeysHolder
   {
      void SyncKeys();
      int[] ReservePK(string tableName, string fieldName, int count);
      int ReservePK(string tableName, string fieldName);
   }
}
