/*
 * Returns a gateway of the type named by its type argument.
 */
namespace QuaneRen.MP2003.CommonUnits.SessionManagement
{
    public interface ISession
    {
        TGateway GetGateway<TGateway>();
    }
}
