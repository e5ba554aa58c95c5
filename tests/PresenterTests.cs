/*
 * Exercises the presenter locator through a test subclass of WinFormPresenterLocator whose loader
 * offers only the test assembly, so the view interfaces here resolve to the presenter classes
 * declared alongside them. The single test depends on the static PresentersLocator state. It first
 * expects Instance to throw before Initialize, then installs the locator. It then checks several
 * things in turn: the main form and controller are passed to constructors, an unmarked presenter
 * is built anew per request, a presenter marked Single is shared, an interface with no
 * implementation fails, and a registered factory takes precedence.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using QuaneRen.MP2003.CommonUnits.PresenterManagement;
using Xunit;

namespace QuaneRen.MP2003.CommonUnits.Tests
{
   public interface IGoodsView
   {
   }

   public interface ISingleView
   {
   }

   public interface IUnknownView
   {
   }

   /// <summary>
   /// Records the constructor arguments in order, so the test can see that the locator passes the
   /// main form first, then the controller, then the extra parameters.
   /// </summary>
   public class GoodsPresenter : IGoodsView
   {
      public readonly object[] Arguments;

      public GoodsPresenter(Form mainForm, object controller, int number)
      {
         Arguments = new object[] { mainForm, controller, number };
      }
   }

   /// <summary>
   /// Marked Single, so the test expects repeated requests to return one shared instance, whose
   /// Controller property (flagged with the Controller attribute) holds the controller of the
   /// latest request.
   /// </summary>
   [PresenterCreateType(PresenterCreateType.Single)]
   public class SinglePresenter : ISingleView
   {
      public SinglePresenter(Form mainForm, object controller)
      {
         Controller = controller;
      }

      [Controller]
      public object Controller { get; private set; }
   }

   public class TestPresenterLocator : WinFormPresenterLocator
   {
      public TestPresenterLocator(Form mainForm) : base(mainForm, new Loader())
      {
      }

      public void RegisterFactory(Type presenterType, object presenter)
      {
         // Maps the view type to a delegate that ignores the controller and parameters and returns
         // the given object; the test expects this entry to win over the type found by scanning.
         customPresenters.Add(presenterType, (controller, parameters) => presenter);
      }

      private class Loader : IPresenterLoader
      {
         /// <summary>
         /// Limits scanning to the assembly that holds these test types.
         /// </summary>
         public IEnumerable<Assembly> PrisenterAssemblies
         {
            get { return new[] { typeof(TestPresenterLocator).Assembly }; }
         }
      }
   }

   public class PresenterTests
   {
      [Fact]
      public void LocatorBuildsResolvesReusesAndUsesFactories()
      {
         // Must run before Initialize; because the locator is static, this only holds when nothing
         // earlier in the process has initialized it.
         Assert.Equal("PresentersLocator не инициализирован", Assert.Throws<InvalidOperationException>(() => PresentersLocator.Instance).Message);
         using (Form mainForm = new Form())
         {
            TestPresenterLocator locator = new TestPresenterLocator(mainForm);
            PresentersLocator.Initialize(locator);
            Assert.Same(locator, PresentersLocator.Instance);

            GoodsPresenter goods = (GoodsPresenter)PresentersLocator.Instance.GetPresenter<IGoodsView>("controller", new object[] { 5 });
            Assert.Equal(new object[] { mainForm, "controller", 5 }, goods.Arguments);
            // Asking by the concrete class still builds a new instance, since GoodsPresenter
            // carries no Single attribute.
            Assert.NotSame(goods, locator.GetPresenter<GoodsPresenter>("controller", new object[] { 5 }));

            ISingleView single = locator.GetPresenter<ISingleView>("first");
            Assert.Same(single, locator.GetPresenter<SinglePresenter>("second"));
            Assert.Equal("second", ((SinglePresenter)single).Controller);

            Exception error = Assert.Throws<Exception>(() => locator.GetPresenter<IUnknownView>("controller"));
            Assert.Equal("Тип презентера типа  не найден" + typeof(IUnknownView), error.Message);

            GoodsPresenter made = new GoodsPresenter(null, "made", 0);
            locator.RegisterFactory(typeof(IGoodsView), made);
            Assert.Same(made, locator.GetPresenter<IGoodsView>("controller"));
         }
      }
   }
}
