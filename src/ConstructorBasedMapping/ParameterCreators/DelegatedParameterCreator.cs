/*
 * Produces a constructor argument by invoking a caller-supplied delegate on the row, so a mapper
 * can compute an argument with arbitrary logic.
 */
using System;
using System.Data;

namespace QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping.ParameterCreators
{
   public class DelegatedParameterCreator : IParameterCreator
   {
      #region Private members
      public delegate object CraeteParameterDelegate(DataRow row);

      CraeteParameterDelegate craeteParameterDelegate;
      #endregion

      public DelegatedParameterCreator(CraeteParameterDelegate craeteParameterDelegate)
      {
         // Requiring the delegate up front lets CreateParameter invoke it without a further null
         // check.
         if (craeteParameterDelegate == null) 
         {
            throw new ArgumentNullException("craeteParameterDelegate");
         } 
         this.craeteParameterDelegate = craeteParameterDelegate;
      }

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
         if (row == null) 
         {
            throw new ArgumentNullException("row");
         }
         // Whatever the delegate returns, null included, becomes the argument unchanged; its
         // exceptions propagate, and InstanceCreator wraps them.
         return craeteParameterDelegate(row);
      }
      #endregion
   }
}
