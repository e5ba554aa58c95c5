/*
 * Converts a raw database value to the CLR type selected by a DataType value, using System.Convert
 * for the numeric cases and a zero test for the boolean case.
 */
using System;


namespace QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping
{
   public class CommonDataTypeConverter
   {
      public object ConvertDbType(object objectToConvert, DataType targetType)
      {
         switch (targetType)
         {
            case DataType.Int32:
               return Convert.ToInt32(objectToConvert);

            case DataType.String:
               return objectToConvert.ToString();

            case DataType.BoolNestedInInteger:
               // Any non-zero integer maps to true, so 0 gives false while 1, -1 or 7 give true; a
               // numeric string such as "1" is parsed by Convert.ToInt32 first.
               return (Convert.ToInt32(objectToConvert) == 0 ? false : true);

            case DataType.Decimal:
               return Convert.ToDecimal(objectToConvert);

            default:
               return targetType.ToString();
         }
      }
   }
}
