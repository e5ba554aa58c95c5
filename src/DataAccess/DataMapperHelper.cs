/*
 * Names the bookkeeping columns shared by the data access code and converts booleans to and from
 * the short integers stored in the database.
 */
using System;

namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
	public static class DataMapperHelper
	{
      /// <summary>
      /// Delete flag column name
      /// </summary>
      public static readonly string DelFlag = "DELFLAG";

      /// <summary>
      /// Update count column name
      /// </summary>
      public static readonly string UpdateNum = "UPDATENUM"; 

      /// <summary>
      /// true is stored as 1 and false as 0.
      /// </summary>
      public static short BoolToDbData(bool value)
      {
         return value ? (short)1 : (short)0;
      }

      public static bool DbDataToBool(short value)
      {
         // Any non-zero value reads as true, so 1 and -1 both give true.
         return value == 0 ? false : true;
      }

      public static bool DbDataToBool(object value)
      {
         // Convert.ToInt16 gives 0, and so false, for null; it throws InvalidCastException for
         // DBNull and OverflowException for values outside the short range, such as 40000.
         return DbDataToBool(Convert.ToInt16(value));
      }
      
	}
}
