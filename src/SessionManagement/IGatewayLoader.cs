using System.Collections.Generic;
using System.Reflection;

namespace QuaneRen.MP2003.CommonUnits.SessionManagement
{
    /// <summary>
    /// Names the assemblies in which gateway interfaces are resolved to classes.
    /// </summary>
    public interface IGatewayLoader
    {
        IEnumerable<Assembly> GatewayAssemblies
        {
            get;
        }
    }
}
