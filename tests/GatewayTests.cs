/*
 * Tests the gateway and executor layer against the shared database. TestSession finds gateways by
 * scanning the test assembly through its nested loader, and NameController asks the session for
 * INameGateway. The first test checks that the resolved gateway is a NameGateway holding the
 * session's manager and checker, and that it reserves consecutive keys. The second test runs
 * NameExecutor on a three-row table with one deleted row to check deleted-row filtering, WHERE
 * text, TOP counts and saving.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using QuaneRen.MP2003.CommonUnits.ControllerManagement;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.GatewayManagement;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.DataProviders;
using Xunit;

namespace QuaneRen.MP2003.CommonUnits.Tests
{
   public interface INameGateway
   {
      int ReserveKey();
   }

   public interface IUnknownGateway
   {
   }

   public class NameGateway : BaseDbGateway, INameGateway
   {
      public NameGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker) : base(contextManager, permissionChecker)
      {
      }

      public IDbContextManager Manager
      {
         get { return ContextManager; }
      }

      public IPermissionChecker Checker
      {
         get { return PermissionChecker; }
      }

      public int ReserveKey()
      {
         // Database.CreateTable resets this T_KEYS counter to 0, so the first call yields 1 and
         // the next yields 2.
         return ReservePK("T_GATE", "ID");
      }
   }

   public class TestSession : DbSession
   {
      private IDbContextManager contextManager;
      /// <summary>
      /// A single instance, so the test can compare the gateway's checker with it by reference.
      /// </summary>
      private IPermissionChecker permissionChecker = new AllowAllPermissionChecker();

      public TestSession(IDbContextManager contextManager) : this(contextManager, new User(1, "tester"))
      {
      }

      public TestSession(IDbContextManager contextManager, User user) : base(user, new TestLoader())
      {
         this.contextManager = contextManager;
      }

      public override IPermissionChecker PermissionChecker
      {
         get { return permissionChecker; }
      }

      protected override IDbContextManager ContextManager
      {
         get { return contextManager; }
      }

      public List<string> Calls = new List<string>();

      protected override void OnOpening()
      {
         Calls.Add("OnOpening");
      }

      protected override void OnClosing()
      {
         Calls.Add("OnClosing");
      }

      private class TestLoader : IGatewayLoader
      {
         public IEnumerable<Assembly> GatewayAssemblies
         {
            // The array holds only the test assembly, which is where NameGateway, the
            // implementation of INameGateway, is found.
            get { return new[] { typeof(TestSession).Assembly }; }
         }
      }
   }

   public class NameController : BaseController
   {
      public NameController(ISession session) : base(session)
      {
      }

      public INameGateway Gateway
      {
         get { return GetGateway<INameGateway>(); }
      }
   }

   public class NameExecutor : DbExecutor
   {
      public NameExecutor(IDbContextManager contextManager, bool loadDeletedRecords) : base(contextManager, loadDeletedRecords)
      {
      }

      public DataTable Select(string where, int topCount, params object[] values)
      {
         // Database.Query only serves to build the positional parameters, and its empty query text
         // is discarded.
         QueryParamCollection parameters = Database.Query("", values).Parameters;
         if (topCount > 0)
         {
            return ExecSql("SELECT ID FROM T_EXEC", where, parameters, topCount);
         }
         return ExecSql("SELECT ID FROM T_EXEC", where, parameters);
      }
   }

   public class GatewayTests
   {
      [Fact]
      public void ControllerReachesTheSessionsGatewayWhichReservesKeys()
      {
         Database.CreateTable("T_GATE");
         DbContextManager manager = Database.CreateManager();
         TestSession session = new TestSession(manager);
         NameController controller = new NameController(session);

         INameGateway gateway = controller.Gateway;
         Assert.IsType<NameGateway>(gateway);
         Assert.Same(manager, ((NameGateway)gateway).Manager);
         Assert.Same(session.PermissionChecker, ((NameGateway)gateway).Checker);
         // The assertion requires the session to hand back the same instance that the controller
         // received.
         Assert.Same(gateway, session.GetGateway<INameGateway>());
         Assert.Equal(1, gateway.ReserveKey());
         Assert.Equal(2, gateway.ReserveKey());

         Exception error = Assert.Throws<Exception>(() => session.GetGateway<IUnknownGateway>());
         // The expected message is the fixed text with the interface's full type name appended
         // directly after it.
         Assert.Equal("Тип обработчика данных типа  не найден" + typeof(IUnknownGateway), error.Message);
      }

      [Fact]
      public void ExecutorFiltersDeletedRowsAndSaves()
      {
         Database.CreateTable("T_EXEC", 1, "a", 0, 2, "b", 1, 3, "c", 0);
         DbContextManager manager = Database.CreateManager();
         NameExecutor executor = new NameExecutor(manager, false);
         // Rows 1, 2 and 3 have DELFLAG 0, 1 and 0, so with deleted records excluded only 1 and 3
         // come back.
         Assert.Equal(2, executor.Select(null, 0).Rows.Count);
         // ID = 2 OR ID = 1 matches rows 1 and 2, but row 2 is deleted, which leaves only row 1.
         DataTable either = executor.Select("ID = ? OR ID = ?", 0, 2, 1);
         Assert.Equal(1, either.Rows.Count);
         Assert.Equal(1, either.Rows[0]["ID"]);
         Assert.Equal(1, executor.Select(null, 1).Rows.Count);

         NameExecutor withDeleted = new NameExecutor(manager, true);
         Assert.Equal(3, withDeleted.Select("", 0).Rows.Count);
         Assert.Equal(2, withDeleted.Select("ID = ? OR ID = ?", 0, 2, 1).Rows.Count);

         DataTable table;
         using (IDbAccessContext context = manager.CreateContext())
         {
            // The schema table has the columns ID, NAME, DELFLAG in that order, which the
            // positional Rows.Add below relies on.
            table = context.GetDirSchema("T_EXEC");
         }
         table.Rows.Add(4, "d", 0);
         executor.Save(table);
         // Rows 1 and 3 and the new row 4 are not deleted, which gives 3.
         Assert.Equal(3, executor.Select(null, 0).Rows.Count);
      }
   }
}
