// The library as a caller uses it: a session's controller gets the customers' gateway, which reserves keys,
// inserts the names given and maps them back. Run: bash stubs/postgres.sh dotnet run --project example -- Alice Bob
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping;
using QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping.ParameterCreators;
using QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping.ParameterCreatorse;
using QuaneRen.MP2003.CommonUnits.ControllerManagement;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.GatewayManagement;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CommonUnits.Example
{
   /// <summary>
   /// An immutable row of CUSTOMERS. CustomerMapper's creators fill the (int, string) parameters of
   /// its constructor.
   /// </summary>
   public class Customer
   {
      public readonly int Id;
      public readonly string Name;

      public Customer(int id, string name) { Id = id; Name = name; }
   }

   public class CustomerMapper : ConstructorBasedReflectionMapper<Customer>
   {
      protected override IEnumerable<IParameterCreator> GetConstructorParameterCreators()
      {
         // The creators are listed in the order of Customer's constructor parameters, reading ID
         // as Int32 and NAME as String from each row.
         return new IParameterCreator[] { new SingleFieldParameterCreator("ID", DataType.Int32), new SingleFieldParameterCreator("NAME", DataType.String) };
      }
   }

   public interface ICustomerGateway
   {
      IEnumerable<Customer> Add(string[] names);
   }

   public class CustomerGateway : BaseDbGateway, ICustomerGateway
   {
      /// <summary>
      /// One permission object shared by every gateway. Add demands its CreatePermission before
      /// opening a context, so a refusal comes before any key is reserved or row inserted.
      /// </summary>
      private static readonly CommonPermissionObject customers = new CommonPermissionObject(1, "Customers");

      public CustomerGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker) : base(contextManager, permissionChecker)
      {
      }

      public IEnumerable<Customer> Add(string[] names)
      {
         PermissionChecker.DemandPermission(customers.CreatePermission);
         // All inserts and the read-back run in one context, and disposing it at the end of the
         // using block ends that unit of work.
         using (IDbAccessContext context = ContextManager.CreateContext())
         {
            foreach (string name in names)
            {
               QueryParamCollection parameters = new QueryParamCollection();
               // Values bind in order to the ? markers, so the reserved key must be added before
               // the name. With a fresh counter at 0, the names Alice and Bob get keys 1 and 2.
               parameters.Add(ReservePK("CUSTOMERS", "ID"));
               parameters.Add(name);
               context.ExecNonQuery(new PrepQuery("INSERT INTO CUSTOMERS (ID, NAME) VALUES (?, ?)", parameters));
            }
            // Reads every customer in the table, not only the ones just added, so rows from
            // earlier runs are returned too, sorted by ID.
            return new CustomerMapper().CreateFromTable(context.ExecSql(new PrepQuery("SELECT ID, NAME FROM CUSTOMERS ORDER BY ID", null)));
         }
      }
   }

   /// <summary>
   /// Hands the base session the context manager given by Main and a GatewayLoader that points
   /// gateway lookup at this assembly.
   /// </summary>
   public class ShopSession : DbSession
   {
      private IDbContextManager contextManager;

      public ShopSession(User user, IDbContextManager contextManager) : base(user, new GatewayLoader())
      {
         this.contextManager = contextManager;
      }

      public override IPermissionChecker PermissionChecker { get { return new AllowAllPermissionChecker(); } }
      protected override IDbContextManager ContextManager { get { return contextManager; } }
      protected override void OnOpening() { }
      protected override void OnClosing() { }
   }

   public class GatewayLoader : IGatewayLoader
   {
      /// <summary>
      /// Only this assembly is named, so GetGateway&lt;ICustomerGateway&gt; can resolve to
      /// CustomerGateway defined here.
      /// </summary>
      public IEnumerable<Assembly> GatewayAssemblies { get { return new[] { typeof(GatewayLoader).Assembly }; } }
   }

   public class ShopSessionManager : BaseSessionManager { }

   public class CustomerController : BaseController
   {
      public CustomerController(ISession session) : base(session) { }

      public IEnumerable<Customer> Add(string[] names)
      {
         return GetGateway<ICustomerGateway>().Add(names);
      }
   }

   public static class Program
   {
      public static int Main(string[] args)
      {
         // Without names there is nothing to insert, so the usage is printed and the exit code is
         // 1.
         if (args.Length == 0)
         {
            Console.WriteLine("Give the names of the customers to add, for example: Alice Bob");
            return 1;
         }

         Hashtable parameters = ConnectionParametersHelper.CreateConnectionParameters("commonunits", "CommonUnits", DBType.ODBC, "postgres", "");
         // The data provider and the key holder are built from the same connection parameters.
         DbContextManager contextManager = new DbContextManager(new DbDataProvider(parameters), new DbPrimaryKeyHolder(parameters));
         using (IDbAccessContext context = contextManager.CreateContext())
         {
            // This runs on the first run only. It creates CUSTOMERS and adds its key counter at 0,
            // so the first reserved ID is 1. T_KEYS itself is not created here and must already
            // exist.
            if (!context.TableExists("CUSTOMERS"))
            {
               context.ExecNonQuery(new PrepQuery("CREATE TABLE CUSTOMERS (ID INTEGER PRIMARY KEY, NAME VARCHAR(100))", null));
               context.ExecNonQuery(new PrepQuery("INSERT INTO T_KEYS (TABLENAME, FIELDNAME, KEYVALUE) VALUES ('CUSTOMERS', 'ID', 0)", null));
            }
         }

         // The session must be opened before the controller asks it for a gateway. It is closed
         // once the customers are printed.
         ShopSession session = new ShopSession(new User(1, "example"), contextManager);
         new ShopSessionManager().OpenSession(session);
         foreach (Customer customer in new CustomerController(session).Add(args))
         {
            Console.WriteLine("{0} {1}", customer.Id, customer.Name);
         }
         session.Close();
         return 0;
      }
   }
}
