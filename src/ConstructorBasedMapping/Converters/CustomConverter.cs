namespace QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping.Converters
{
   /// <summary>
   /// A conversion that runs before the DataType conversion of a field.
   /// </summary>
   public abstract class CustomConverter
   {
      /// <summary>
      /// Returns true when the value was converted; the result comes back through convertedValue.
      /// </summary>
      public abstract bool Convert(object value, ref object convertedValue);

      public abstract bool NeedToContinueAfterFiring { get; }

      public abstract bool NeedToThrowExceptionInCaseOfFail { get; }
   }
}
