using System.Data;

namespace QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping.ParameterCreators
{
   /// <summary>
   /// Supplies one constructor argument, either from the row or from the caller's additional
   /// parameters.
   /// </summary>
   public interface IParameterCreator
   {
      bool NeedToUseAdditionalParameter { get; }

      object CreateParameter(DataRow row);
   }
}
