// Stand-in for the maker's QuaneRen.MP2003.Globals library: only the members that the library
// calls.
using System;
using System.Runtime.Serialization;

namespace QuaneRen.MP2003.Globals
{
   /// <summary>
   /// Base of the library's own exceptions.
   /// </summary>
   [Serializable]
   public class MPException : Exception
   {
      public MPException() : base() { }
      public MPException(string message) : base(message) { }
      public MPException(string message, Exception innerException) : base(message, innerException) { }
      public MPException(SerializationInfo si, StreamingContext ctx) : base(si, ctx) { }
   }

   public enum DBType
   {
      Unknown,
      MSAccess,
      MSAccess2000,
      MSSQL2000,
      MSSQL2005,
      MSSQL2008,
      OLEDB,
      Oracle,
      ODBC
   }

   /// <summary>
   /// Keys of the connection parameters Hashtable.
   /// </summary>
   public static class DBConst
   {
      public const string dbName = "dbName";
      public const string srvLocation = "srvLocation";
      public const string psw = "psw";
      public const string login = "login";
      public const string dbType = "dbType";
   }

   public class DBParam
   {
      private string dbName;
      private string serverLocation;
      private DBType dbType;
      private string login;
      private string password;

      public string DBName
      {
         get { return dbName; }
         set { dbName = value; }
      }

      public string ServerLocation
      {
         get { return serverLocation; }
         set { serverLocation = value; }
      }

      public DBType DBType
      {
         get { return dbType; }
         set { dbType = value; }
      }

      public string Login
      {
         get { return login; }
         set { login = value; }
      }

      public string Password
      {
         get { return password; }
         set { password = value; }
      }
   }
}

namespace QuaneRen.MP2003.Globals.CashDesk
{
   /// <summary>
   /// Cashier rights by id; the library only casts ids to it.
   /// </summary>
   public enum CashierPermissions
   {
   }

   public static class CashierPermissionDescription
   {
      public static string GetShortDescription(CashierPermissions permission)
      {
         return permission.ToString();
      }
   }
}
