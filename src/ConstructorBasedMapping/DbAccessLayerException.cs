/*
 * Exception raised by the constructor-based mapping code when building an argument or creating an
 * instance fails, with the failure kept as the inner exception.
 */
using System;

namespace QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping
{
   public class DbAccessLayerException : Exception
   {
      #region Ctors
      public DbAccessLayerException()
         : base() { }
      public DbAccessLayerException(string message)
         : base(message) { }
      public DbAccessLayerException(string message, Exception innerException)
         : base(message, innerException) { }
      #endregion
   }
}
