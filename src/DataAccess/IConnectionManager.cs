/*
 * Opens and closes a connection and holds the parameters it connects with.
 */
using System.Collections;

namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
   public interface IConnectionManager
   {
      void Connect();

      void Disconnect();

      bool IsConnected { get; }

      Hashtable ConnectionParameters { get; set; }
   }
}
