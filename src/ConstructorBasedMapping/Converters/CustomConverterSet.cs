/*
 * Combines several custom converters into one. Convert asks them in array order; the first that
 * reports success supplies the value and ends the search. The two flag properties only return what
 * the constructor was given, and the set itself never reads them.
 */
using System;

namespace QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping.Converters
{
   /// <summary>
   /// Asks its converters in order and stops at the first one that converts the value.
   /// </summary>
   public class CustomConverterSet : CustomConverter
   {
      #region Private members
      CustomConverter[] customConverters;
      bool needToContinueAfterFiring;
      bool needToThrowExceptionInCaseOfFail;
      #endregion

      /// <summary>
      /// With only converters given, both flags are false.
      /// </summary>
      public CustomConverterSet(params CustomConverter[] customConverters) : this(false, false, customConverters)
      {
      }

      public CustomConverterSet(bool needToContinueAfterFiring, bool needToThrowExceptionInCaseOfFail, params CustomConverter[] customConverters)
      {
         // Null is refused, but an empty array is allowed: Convert then returns false and leaves
         // convertedValue as it was.
         if (customConverters == null)
         {
            throw new ArgumentNullException("customConverters");
         }

         this.customConverters = customConverters;
         this.needToContinueAfterFiring = needToContinueAfterFiring;
         this.needToThrowExceptionInCaseOfFail = needToThrowExceptionInCaseOfFail;
      }

      #region CustomConverter Members
      public override bool Convert(object value, ref object convertedValue)
      {
         // Order matters: a later converter that could also convert the value is never asked once
         // an earlier one succeeds.
         foreach (CustomConverter customConverter in customConverters)
         {
            // A converter that fails leaves the caller's value untouched.
            object result = convertedValue;
            if (customConverter.Convert(value, ref result))
            {
               convertedValue = result;
               return true;
            }
         }

         return false;
      }

      public override bool NeedToContinueAfterFiring
      {
         get { return needToContinueAfterFiring; }
      }

      public override bool NeedToThrowExceptionInCaseOfFail
      {
         get { return needToThrowExceptionInCaseOfFail; }
      }
      #endregion
   }
}
