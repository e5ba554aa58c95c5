using System.Collections.Generic;
using System.Reflection;

namespace QuaneRen.MP2003.CommonUnits.PresenterManagement
{
    /// <summary>
    /// Names the assemblies in which presenter interfaces are resolved to classes.
    /// </summary>
    public interface IPresenterLoader
    {
        IEnumerable<Assembly> PrisenterAssemblies
        {
            get;
        }
    }
}
