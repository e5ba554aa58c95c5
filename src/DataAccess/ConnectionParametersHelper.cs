/*
 * Packs database connection settings into a Hashtable keyed by DBConst names, and turns a DBType
 * name back into its enum value. The database type goes into the table as its ToString name, and
 * GetDbTypeFromString undoes that step.
 */
using System;
using System.Collections;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CommonUnits.DataAccess {
	public static class ConnectionParametersHelper {
		public static Hashtable CreateConnectionParameters(string dataBaseName, string serverLocation, DBType dbType, string login, string password) {
			if (dataBaseName == null)
				throw new ArgumentNullException("dataBaseName");
			if (serverLocation == null)
				throw new ArgumentNullException("serverLocation");
			if (login == null)
				throw new ArgumentNullException("login");
			if (password == null)
				throw new ArgumentNullException("password");
			Hashtable hashtable = new Hashtable();
			hashtable.Add(DBConst.dbName, dataBaseName);
			hashtable.Add(DBConst.srvLocation, serverLocation);
			hashtable.Add(DBConst.psw, password);
			hashtable.Add(DBConst.login, login);
			// Stored as the enum name. For example, DBType.MSSQL2005 becomes "MSSQL2005", which
			// GetDbTypeFromString maps back.
			hashtable.Add(DBConst.dbType, dbType.ToString());
			return hashtable;
		}
		/// <summary>
		/// Unpacks the DBParam fields, so the same null checks apply to them.
		/// </summary>
		public static Hashtable CreateConnectionParameters(DBParam dbParam) {
			return CreateConnectionParameters(dbParam.DBName, dbParam.ServerLocation, dbParam.DBType, dbParam.Login, dbParam.Password);
		}
		/// <summary>
		/// Each comparison is exact and case-sensitive. A null, a differently cased name such as
		/// "mssql2005", or any unlisted value fails every test and throws ArgumentException.
		/// </summary>
		public static DBType GetDbTypeFromString(string dbTypeString) {
			if (dbTypeString == DBType.MSAccess.ToString())
				return DBType.MSAccess;
			if (dbTypeString == DBType.MSAccess2000.ToString())
				return DBType.MSAccess2000;
			if (dbTypeString == DBType.MSSQL2000.ToString())
				return DBType.MSSQL2000;
			if (dbTypeString == DBType.MSSQL2005.ToString())
				return DBType.MSSQL2005;
			if (dbTypeString == DBType.MSSQL2008.ToString())
				return DBType.MSSQL2008;
			if (dbTypeString == DBType.OLEDB.ToString())
				return DBType.OLEDB;
			if (dbTypeString == DBType.Oracle.ToString())
				return DBType.Oracle;
			if (dbTypeString == DBType.ODBC.ToString())
				return DBType.ODBC;
			if (dbTypeString == DBType.Unknown.ToString())
				return DBType.Unknown;
			throw new ArgumentException();
		}
	}
}
