namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
   /// <summary>
   /// Reserves primary keys from the keys table.
   /// </summary>
   public interface IPrimaryKeyHolder
   {
      void SyncKeys();

      int[] ReservePK(string tableName, string fieldName, int count);

      int ReservePK(string tableName, string fieldName);
   }
}
