/*
 * Pairs the type to construct with the ordered creators that produce its constructor arguments.
 * Both are fixed at construction and exposed read-only to InstanceCreator.
 */
using System;
using QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping.ParameterCreators;

namespace QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping
{
   public class TypeInfo
   {
      #region Private members
      Type targetType;
      ParameterCreatorCollection constructorParameterInfoCollection; 

      #endregion

      /// <summary>
      /// Both arguments are required, since InstanceCreator dereferences them on every row without
      /// checking.
      /// </summary>
      public TypeInfo(Type targetType, ParameterCreatorCollection constructorParameterInfoCollection)
      {
         if (targetType == null) 
         {
            throw new ArgumentNullException("targetType");
         } 
         if (constructorParameterInfoCollection == null) 
         {
            throw new ArgumentNullException("constructorParameterInfoCollection");
         }

         this.targetType = targetType;
         this.constructorParameterInfoCollection = constructorParameterInfoCollection;

      }
      public Type TargetType
      {
         get { return targetType;  }
      }

      public ParameterCreatorCollection ConstructorParameterInfoCollection
      {
         get
         {
            return constructorParameterInfoCollection;
         }
         
      }
   }
}
