/*
 * Supplies one constructor argument from a single named column of the row. The raw value may first
 * pass through an optional set of custom converters whose flags decide whether to return early,
 * continue or throw. The value is then converted by CommonDataTypeConverter according to the
 * configured DataType, or, for DataType.Custom, by the virtual ConvertCustomParameter that
 * subclasses override. Conversion failures are wrapped in DbAccessLayerException with the field
 * name and value.
 */
using System;
using System.Text;
using System.Data;

using QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping.Converters;
using QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping.ParameterCreators;


namespace QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping.ParameterCreatorse
{
   public class SingleFieldParameterCreator : IParameterCreator
   {
      #region Private members
      /// <summary>
      /// Each instance owns its own stateless converter.
      /// </summary>
      CommonDataTypeConverter converter = new CommonDataTypeConverter();
      string fieldName;
      DataType dbType;      

      CustomConverter customConverter;
      #endregion

      /// <summary>
      /// Kept private so that no instance can exist without a field name.
      /// </summary>
      private SingleFieldParameterCreator()
      {
      }

      public SingleFieldParameterCreator(string fieldName, DataType dbType)
      {
         if (fieldName == null) 
         {
            throw new ArgumentNullException("fieldName");
         }
         // Both null and empty names are rejected because the name is used as a column index in
         // CreateParameter.
         if (fieldName == string.Empty) 
         {
            throw new ArgumentException("fieldName");
         } 
         this.fieldName = fieldName;
         this.dbType = dbType;
      }

      public SingleFieldParameterCreator(string fieldName, DataType dbType, params CustomConverter[] customConverters) : this(fieldName, dbType)
      {
         // With no converters the params array is empty rather than null, so this check fires only
         // on an explicit null.
         if (customConverters == null)
         {
            throw new ArgumentNullException("customConverters");
         }

         // When customConverter stays null, CreateParameter skips the custom step and goes
         // straight to the DataType conversion.
         customConverter = new CustomConverterSet(customConverters);
      }

      public SingleFieldParameterCreator(string fieldName, DataType dbType, bool needToContinueAfterCustomConverterFiring,
         bool needToThrowExceptionAfterCustomConvertorFiring, params CustomConverter[] customConverters) : this(fieldName, dbType)
      {
         if (customConverters == null)
         {
            throw new ArgumentNullException("customConverters");
         }

         // The two flags are handed to the converter set, which exposes them as
         // NeedToContinueAfterFiring and NeedToThrowExceptionInCaseOfFail.
         customConverter = new CustomConverterSet(needToContinueAfterCustomConverterFiring, needToThrowExceptionAfterCustomConvertorFiring, customConverters);
      }
      

      #region Protected Properties
      /// <summary>
      /// Exposed for subclasses overriding ConvertCustomParameter.
      /// </summary>
      protected string FieldName
      {
         get { return fieldName;  }
      }
      #endregion

      #region IParameterCreator Members
      public bool NeedToUseAdditionalParameter
      {
         get
         {
            return false;
         }
      }

      public object CreateParameter(DataRow row)
      {
         // A database NULL arrives as DBNull.Value; a column name missing from the row makes
         // DataRow throw ArgumentException before any wrapping.
         object value = row[fieldName];
         
         if (customConverter != null)
         {
            // value starts as the raw column value and is replaced through ref when the converter
            // supplies a result.
            if(customConverter.Convert(row[fieldName], ref value))
            {
               // If the converter fired and continuation is off, the custom result is returned
               // without DataType conversion; if continuation is on, that result feeds the
               // conversion below.
               if (!customConverter.NeedToContinueAfterFiring)
               {
                  return value;
               }
            }
            else
            {
               // If no converter fired and throwing is off, the raw value continues to the
               // DataType conversion.
               if (customConverter.NeedToThrowExceptionInCaseOfFail)
               {
                  throw new InvalidOperationException("Could not convert value");
               }
            }
         }

         object convertedValue;
         // DataType.Custom hands the value to the virtual hook; every other type goes through
         // CommonDataTypeConverter.
         if (dbType != DataType.Custom)
         {
            try
            {
               convertedValue = converter.ConvertDbType(value, dbType);
            }
            catch (Exception er)
            {
               string message = string.Format("При попытке привести данные поля {0} к типу {1}, возникла ошибка. Значение поля:{2}.", fieldName, dbType.ToString(), value.ToString());
               throw new DbAccessLayerException(message, er);
            }
         }
         else
         {
            try
            {
               convertedValue = ConvertCustomParameter(row, value);
            }
            catch (Exception er)
            {
               string message = string.Format("При попытке провести пользовательское приведение данных поля {0} к пользовательскому типу, возникла ошибка. Значение поля:{1}.", fieldName, value.ToString());
               throw new DbAccessLayerException(message, er);
            }
         }
         return convertedValue;
      }
      #endregion

      #region virtual Methods
      /// <summary>
      /// The base hook returns null, so a Custom field gives a null argument unless a subclass
      /// overrides this.
      /// </summary>
      protected virtual object ConvertCustomParameter(DataRow row, object covertedValue)
      {
         return null;
      }
      #endregion      
   }
}
