/*
 * Holds an ordered, read-only list of parameter creators in which position i supplies constructor
 * argument i. The source sequence is copied once, so later changes to it do not reach the mapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping.ParameterCreators
{
   public class ParameterCreatorCollection : IEnumerable<IParameterCreator>
   {
      #region Private members
      List<IParameterCreator> parameterCreators;
      #endregion

      public ParameterCreatorCollection(IEnumerable<IParameterCreator> items)
      {
         if (items == null)
         {
            throw new ArgumentNullException("items");
         }

         // The source is enumerated exactly once, here, so a lazily produced sequence is evaluated
         // at construction time.
         parameterCreators = new List<IParameterCreator>(items);
      }

      #region Public methods
      public int Count
      {
         get
         {
            return parameterCreators.Count;
         }       
      }

      public IParameterCreator this[int index]
      {
         get
         {
            // An index outside 0..Count-1 throws ArgumentOutOfRangeException from List.
            return parameterCreators[index];
         }       
      } 
      #endregion

      #region IEnumerable Members
      public IEnumerator<IParameterCreator> GetEnumerator()
      {
         // Only reading is exposed: the enumerator walks the private list and the class offers no
         // way to change it.
         return parameterCreators.GetEnumerator();
      }

      #endregion

      #region IEnumerable Members
      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
      {
         return parameterCreators.GetEnumerator();
      }
      #endregion
   }
}
