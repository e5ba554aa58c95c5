/*
 * Marks a constructor argument whose value comes from the caller's extra values instead of from
 * the row.
 */
using System;
using System.Data;

namespace QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping.ParameterCreators
{
   public class AdditionalParameterCreator : IParameterCreator
   {
      public AdditionalParameterCreator()
      {}

      #region IParameterCreator Members
      public bool NeedToUseAdditionalParameter
      {
         get
         {
            return true;
         }       
      }
      

      public object CreateParameter(DataRow row)
      {
         // InstanceCreator checks NeedToUseAdditionalParameter first and never calls this for such
         // creators, so a direct call is rejected.
         throw new InvalidOperationException();
      }
      #endregion
   }
}
