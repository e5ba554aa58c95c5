using System;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;
using System.Collections;
using System.Runtime.CompilerServices;

namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
	/// <summary>
	/// This class provides access to DB auto-generated keys
	/// </summary>
	public class DbPrimaryKeyHolder : IPrimaryKeyHolder
   {
      #region Private members
      private IMPDataBase localDB;
      private IMPBaseKeysHolder keyHolder;
      private Hashtable connectionParameters;
      #endregion

      #region Ctor

      /// <summary>
      /// The connection parameters are kept as given and are used on each call. A null value is not
      /// checked here and only shows up at Connect.
      /// </summary>
      public DbPrimaryKeyHolder(Hashtable connectionParameters)
      {
         this.connectionParameters = connectionParameters;
         MPBaseMediator mediator = new MPBaseMediator();
         localDB = mediator;
         keyHolder = mediator;
      }

      #endregion

      #region Private methods
      /// <summary>
      /// Throws if the connection is already open. The public methods rely on the connection being
      /// closed between calls, which their finally blocks ensure.
      /// </summary>
      private void Connect()
      {
         if (IsConnected)
         {
            throw new MPDataProviderException(CultureStrings.DataProviderAlreadyOpen);
         }
         try
         {
            // This opens with different flags from the ones DbDataProvider.Connect uses, so key
            // reservation has its own connection, separate from the data provider.
            localDB.Open(connectionParameters, false, false);
         }
         catch (Exception er)
         {            
            // Every failure is logged and wrapped as MPDataProviderException. Callers therefore
            // see a single exception type.
            Log.Write(er, this);
            throw new MPDataProviderException(er.Message, er);
         }
      }
      
      private void Disconnect()
      {
         if (localDB != null)
         {
            localDB.Close();
         }
      }      
      
      #endregion    

      #region Properties
      private bool IsConnected
      {
         get
         {
            return localDB != null && localDB.IsOpened();
         }
      }
      #endregion Properties
      #region Public Methods
      /// <summary>
      /// Synchronizes the counter with the counters table in the database.
      /// This method is useful only in the case when the auto-generated primary keys are kept in the
      /// special key's table and fetched from this table by an UPDATE command with a newKeyValue parameter usage.
      /// </summary>
      /// <remarks>
      /// The newKeyValue is described in the PRECommands collection of TableSchema class in dd file.
      /// </remarks>
      /// <exception cref="MPDataProviderException" />
      [MethodImpl(MethodImplOptions.Synchronized)]
      public void SyncKeys()
      {
         try
         {
            Connect();
            keyHolder.SyncKeys();
         }
         catch (Exception er)
         {            
            Log.Write(er, this);
            throw new MPDataProviderException(er.Message, er);
         }
         finally
         {
            // Always disconnects, even when Connect itself fails. The next call then starts from a
            // closed state.
            Disconnect();
         }
      }

      /// <summary>
      /// Makes the reservation of primary keys in the given table. There is the exclusive
      /// block in the method implementation for the multi-threading considerations.
      /// The table of primary numbers (in table dd) must exist in the T_KEYS dictionary.
      /// </summary>
      /// <param name="tableName">Name of the table to reserve key in.</param>
      /// <param name="fieldName">Name of the field to reserve key on.</param>
      /// <param name="count">Count of keys to reserve</param>
      /// <returns>Reserved key value</returns>
      /// <exception cref="MPDataProviderException" />
      [MethodImpl(MethodImplOptions.Synchronized)]
      public int[] ReservePK(string tableName, string fieldName, int count)
      {
         try
         {
            Connect();
            return keyHolder.ReservePK(tableName, fieldName, count);
         }
         catch (Exception er)
         {            
            Log.Write(er, this);
            throw new MPDataProviderException(er.Message, er);
         }
         finally
         {
            Disconnect();
         }
      }      

      /// <summary>
      /// Makes the reservation of the primary key in the given table. The table of primary numbers
      /// (in table dd) must exist in the T_KEYS dictionary.
      /// </summary>
      /// <param name="tableName">Name of the table to reserve key in.</param>
      /// <param name="fieldName">Name of the field to reserve key on.</param>
      /// <returns>Reserved key value</returns>
      /// <exception cref="MPDataProviderException" />
      [MethodImpl(MethodImplOptions.Synchronized)]
      public int ReservePK(string tableName, string fieldName)
      {
         try
         {
            Connect();
            return keyHolder.ReservePK(tableName, fieldName);
         }
         catch (Exception er)
         {            
            Log.Write(er, this);
            throw new MPDataProviderException(er.Message, er);
         }
         finally
         {
            Disconnect();
         }
      }      
      #endregion
   }
}
