/*
 * Process-wide access point for creating presenters. Initialize stores a concrete locator, and
 * Instance returns it or throws InvalidOperationException if Initialize was never called. Calling
 * Initialize again replaces the stored locator. Subclasses decide how a presenter is built from a
 * controller and optional extra arguments.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace QuaneRen.MP2003.CommonUnits.PresenterManagement
{
    public abstract class PresentersLocator
    {
        public static PresentersLocator Instance
        {
            get
            {
                if (instance == null)
                {
                    throw new InvalidOperationException(CultureStrings.PresentersLocatorWasNotInitialized);
                }

                return instance;
            }
        }

        public static void Initialize(PresentersLocator instance)
        {
            if (instance == null) throw new ArgumentNullException(CultureStrings.PresentersLocatorInstanceIsNull);
            
            PresentersLocator.instance = instance;
        }

        public abstract TPresenter GetPresenter<TPresenter>( object controller );

        public abstract TPresenter GetPresenter<TPresenter>( object controller, object[] parameters ); 

        protected PresentersLocator()
        {
        }

        private static PresentersLocator instance;
    }
}
