/*
 * Builds a T from a DataRow by asking each parameter creator in TypeInfo for one constructor
 * argument, in list order, and passing the resulting array to Activator.CreateInstance. That call
 * picks the target type's constructor whose signature fits the argument types. Creators that
 * request an additional parameter are fed, in order, from the values the caller passes after the
 * row. Failures in a creator or in the constructor call are wrapped in DbAccessLayerException.
 */
using System;
using System.Data;

namespace QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping
{
   public class InstanceCreator<T>
   {
      #region Private members
      TypeInfo typeInfo; 

      #endregion

      public InstanceCreator(TypeInfo typeInfo)
      {
         if (typeInfo == null)
         {
            throw new ArgumentNullException("typeInfo");
         }

         this.typeInfo = typeInfo;  
      }

      public T CreateInstance(DataRow row, params object[] additionalParametres)
      {
         if (row == null)
         {
            throw new ArgumentNullException("row");
         }

         object[] constructorParametres = CreateConstructorParameters(row, additionalParametres);
         object newInstance;
         try
         {
            // A missing matching constructor (MissingMethodException) and any exception thrown
            // inside the constructor (wrapped by reflection in TargetInvocationException) both end
            // up as the inner exception below.
            newInstance = Activator.CreateInstance(typeInfo.TargetType, constructorParametres);
         }
         catch (Exception er)
         {
            string message = string.Format("Не удалось создать экземпляр обьекта типа:{0} используя коллекцию параметров.", typeInfo.TargetType.ToString());
            throw new DbAccessLayerException(message, er);
         }
         // If the TypeInfo's target type is not T or a subtype of it, this cast throws
         // InvalidCastException.
         return (T)newInstance;
      }

      #region Private methods
      private object[] CreateConstructorParameters(DataRow row, params object[] additionalParametres)
      {
         if (row == null)
         {
            throw new ArgumentNullException("row");
         }

         object[] constructorParametres = new object[typeInfo.ConstructorParameterInfoCollection.Count];
         // Separate cursor into additionalParametres: creators [field, additional, field,
         // additional] with extras {a, b} yield arguments [f1, a, f2, b]; too few extras throw
         // IndexOutOfRangeException outside the wrapping below, and surplus extras are ignored.
         int currentAdditionalIndex = 0;
         for (int i = 0; i < typeInfo.ConstructorParameterInfoCollection.Count; i++)
         {
            if (typeInfo.ConstructorParameterInfoCollection[i].NeedToUseAdditionalParameter)
            {
               constructorParametres[i] = additionalParametres[currentAdditionalIndex++];
            }
            else
            { 
               try
               {
                  constructorParametres[i] = typeInfo.ConstructorParameterInfoCollection[i].CreateParameter(row);
               }
               catch (Exception er)
               {
                  // The index i in the message identifies which creator in the collection failed.
                  string message = string.Format("При работе одного из обьектов IParameterCreator возникла ошибка. Тип создаваемого обьекта:{0}. Индекс обьекта IParameterCreator в коллекции:{1}.", typeof(T).ToString(), i.ToString());
                  throw new DbAccessLayerException(message, er);
               }             
            }
         }

         return constructorParametres;
      }
      #endregion
   }
}
