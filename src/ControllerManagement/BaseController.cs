/*
 * Base for controllers that reach data gateways through a session they hold.
 */
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.SessionManagement;


namespace QuaneRen.MP2003.CommonUnits.ControllerManagement
{
   /// <summary>
   /// Базовый класс контроллеров
   /// </summary>
   public abstract class BaseController
   {
      #region Protected members

      private ISession session;
      #endregion

      #region Конструкторы

      /// <summary>
      /// A null session is accepted here; GetGateway then fails with NullReferenceException unless
      /// Session is set or overridden first.
      /// </summary>
      public BaseController(ISession session)
      {
         this.session = session;
      }

      #endregion

      #region Protected Properties
      protected virtual QuaneRen.MP2003.CommonUnits.SessionManagement.ISession Session
      {
         get { return session; }
         set { session = value; }
      }
      #endregion

      /// <summary>
      /// Goes through the Session property rather than the field, so a subclass that overrides
      /// Session controls which session supplies gateways.
      /// </summary>
      protected TGateway GetGateway<TGateway>()
      {
         return Session.GetGateway<TGateway>();
      }
   }
}
