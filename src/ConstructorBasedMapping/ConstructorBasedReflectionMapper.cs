/*
 * Base for mappers that turn a DataRow into a T by calling one of T's constructors. The subclass
 * supplies one parameter creator per constructor argument, the constructor freezes them into a
 * TypeInfo, and each row is then handed to one shared InstanceCreator.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Collections;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping.ParameterCreators;

namespace QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping
{
   public abstract class ConstructorBasedReflectionMapper<T> : BaseDataMapper<T>
   {
      private TypeInfo typeInfo;
      protected InstanceCreator<T> instanceCreator;


      /// <summary>
      /// Called from the base constructor before the subclass constructor body runs, so an override
      /// must not depend on state set in that body; the order returned must match T's constructor
      /// argument order.
      /// </summary>
      protected abstract IEnumerable<IParameterCreator> GetConstructorParameterCreators();

      public ConstructorBasedReflectionMapper()
      {
         ParameterCreatorCollection parameterCreators = new ParameterCreatorCollection(GetConstructorParameterCreators());
         typeInfo = new TypeInfo(typeof(T), parameterCreators);

         instanceCreator = new InstanceCreator<T>(typeInfo);
      }

      public override T CreateFromRow(DataRow row)
      {
         if (row == null)
         {
            throw new ArgumentNullException("row");
         }

         // No additional values are passed here, so creators reached through this call must not be
         // ones that request an additional parameter.
         return instanceCreator.CreateInstance(row);
      } 
   }
}
