namespace QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping
{
   /// <summary>
   /// The type a column value is converted to. Custom is left to the creator's own conversion.
   /// </summary>
   public enum DataType
   {
      Int32,
      String,
      BoolNestedInInteger,
      Decimal,
      Custom
   }
}
