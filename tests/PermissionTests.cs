/*
 * Tests permission objects and the cashier permission checker. GoodsPermissions shows that a
 * CommonPermissionObject creates four standard permissions sharing its id and name with shifts 0
 * to 3, and that custom permissions are added after them. CountingRisePermission counts how often
 * it is asked to raise a permission and answers with preset values. With it the second test traces
 * when CashierPermissionChecker decides from its map and when it calls the raise callback.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.Globals.CashDesk;
using Xunit;

namespace QuaneRen.MP2003.CommonUnits.Tests
{
   public class GoodsPermissions : CommonPermissionObject
   {
      public readonly Permission Print;

      public GoodsPermissions() : base(40, "Goods")
      {
         // Shift 4 follows the four standard shifts, and the custom permission keeps the object's
         // id of 40.
         Print = CreateCustomPermission(4, "Print Goods", "May print");
      }
   }

   public class CountingRisePermission : IRisePermission
   {
      public bool Answer;
      public Dictionary<CashierPermissions, bool> Refreshed;
      public int Asked;

      public bool RisePermission(Permission permission, int cashierId, out Dictionary<CashierPermissions, bool> refreshedPermissions)
      {
         Asked++;
         // Whatever map is set here goes back to the checker, including null.
         refreshedPermissions = Refreshed;
         return Answer;
      }
   }

   public class PermissionTests
   {
      [Fact]
      public void PermissionObjectHasTheFourStandardPermissionsAndCustomOnes()
      {
         GoodsPermissions goods = new GoodsPermissions();
         Permission[] standard = { goods.CreatePermission, goods.BrowsePermission, goods.EditPermission, goods.DeletePermission };
         Assert.Equal(new[] { "Создавать Goods", "Смотреть Goods", "Редактировать Goods", "Удалять Goods" }, System.Array.ConvertAll(standard, p => p.Name));
         Assert.Equal(new[] { "Есть права на Создание", "Есть права на Просмотр", "Есть права на Редактирование", "Есть права на Удаление" },
            System.Array.ConvertAll(standard, p => p.Description));
         for (int shift = 0; shift < 4; shift++)
         {
            Assert.Equal(shift, standard[shift].Shift);
            Assert.Equal(40, standard[shift].Id);
            Assert.Equal("Goods", standard[shift].PermissionObjectName);
         }
         Assert.Equal(new[] { goods.CreatePermission, goods.BrowsePermission, goods.EditPermission, goods.DeletePermission, goods.Print }, goods.Permissions);
         Assert.Equal(40, goods.Print.Id);
         Assert.True(new AllowAllPermissionChecker().Check(goods.Print));
         new AllowAllPermissionChecker().DemandPermission(goods.Print);
      }

      [Fact]
      public void CashierCheckerGrantsFromItsMapAndRaisesOnAMiss()
      {
         // For a cashier permission the enum value becomes the Id, the shift is 0 and the Name is
         // that number as text.
         Permission sell = CashDeskPermissions.GetPermission((CashierPermissions)1);
         Permission refund = CashDeskPermissions.GetPermission((CashierPermissions)2);
         Assert.Equal(1, sell.Id);
         Assert.Equal(0, sell.Shift);
         Assert.Equal("1", sell.Name);

         CountingRisePermission rise = new CountingRisePermission();
         CashierPermissionChecker checker = new CashierPermissionChecker(new Dictionary<CashierPermissions, bool> { { (CashierPermissions)1, true } }, rise, 7);
         Assert.True(checker.Check(sell));
         // Permission 1 is true in the map, so the callback is never asked.
         Assert.Equal(0, rise.Asked);

         Assert.False(checker.Check(refund));
         // Permission 2 is missing from the map, so the checker asks the callback once and reports
         // its false answer.
         Assert.Equal(1, rise.Asked);
         PermissionException denied = Assert.Throws<PermissionException>(() => checker.DemandPermission(refund));
         Assert.Equal("У Вас нет прав на данную операцию 2", denied.Message);
         Assert.Same(refund, denied.Permission);

         rise.Answer = true;
         rise.Refreshed = new Dictionary<CashierPermissions, bool> { { (CashierPermissions)2, true } };
         // The callback grants the permission and supplies a new map that holds only permission 2.
         Assert.True(checker.Check(refund));
         rise.Answer = false;
         rise.Refreshed = null;
         // The callback now refuses and returns no map, yet refund still passes from the refreshed
         // map; sell fails because that map replaced the original one.
         Assert.True(checker.Check(refund));
         Assert.False(checker.Check(sell));
         // With neither a map nor a callback, the checker returns false.
         Assert.False(new CashierPermissionChecker(null, null, 7).Check(sell));
      }
   }
}
