/*
 * Builds Windows Forms presenters by reflection for PresentersLocator. A request first resolves
 * the presenter type, mapping an interface to an implementing type found in the loader's
 * assemblies. It then calls a constructor taking the main form, the controller and any extra
 * parameters. Types marked PresenterCreateTypeAttribute with Single are created once and cached;
 * later requests return the cached object after pushing the new controller into its
 * ControllerAttribute properties. Delegates in customPresenters, keyed by the requested type,
 * bypass all of this.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace QuaneRen.MP2003.CommonUnits.PresenterManagement
{
    public class WinFormPresenterLocator : PresentersLocator
    {
        public WinFormPresenterLocator(Form mainForm, IPresenterLoader presenterLoader)
        {
            this.presenterLoader = presenterLoader;
            this.mainForm = mainForm;
            // The assembly list is copied once here, so assemblies the loader exposes later are
            // not searched.
            this.presenterAssemblies = new List<Assembly>(presenterLoader.PrisenterAssemblies);
        }

        public override TPresenter GetPresenter<TPresenter>( object controller )
        {
            return GetPresenter<TPresenter>(controller, new object[0]);
        }

        /// <summary>
        /// Synchronized locks on this instance, so concurrent requests cannot both miss the
        /// single-instance cache and create two presenters.
        /// </summary>
        [MethodImpl( MethodImplOptions.Synchronized )]
        public override TPresenter GetPresenter<TPresenter>( object controller, object[] parameters )
        {
            if ( customPresenters.ContainsKey( typeof( TPresenter ) ) )
            {
                return (TPresenter) customPresenters[typeof( TPresenter )].Invoke( controller, parameters );
            }

            List<object> arguments = new List<object>();
            arguments.Add( mainForm ); // all forms must have an exact constructor that accepts mainForm and controller objects
            arguments.Add( controller );
            // Constructor arguments are positional: for GetPresenter<IFoo>(c, new object[] { 5 }),
            // Activator looks for a constructor accepting (Form, controller, int). A null
            // parameters array makes AddRange throw.
            arguments.AddRange( parameters );

            Type presenterType = GetPresenterType( typeof( TPresenter ) );

            PresenterCreateTypeAttribute ctAttr = (PresenterCreateTypeAttribute) Attribute.GetCustomAttribute( presenterType, typeof( PresenterCreateTypeAttribute ) );
            if ( ctAttr != null && ctAttr.CreateType == PresenterCreateType.Single )
            {
                // if we already have this sort of presenter, return it
                if ( singlePresenters.ContainsKey( presenterType ) )
                {
                    // A cached presenter ignores the new parameters; only the controller is
                    // updated, through each property marked ControllerAttribute, using its setter
                    // even when that setter is not public.
                    TPresenter presenter = (TPresenter)singlePresenters[presenterType];

                    PropertyInfo[] props = presenterType.GetProperties();
                    foreach ( PropertyInfo prop in props )
                    {
                        if ( prop.GetCustomAttributes( typeof( ControllerAttribute ), true ).Length > 0 )
                        {
                            MethodInfo method = prop.GetSetMethod( true );
                            if ( method != null )
                            {
                                method.Invoke( presenter, new object[] { controller } );
                            }
                        }
                    }

                    return presenter;
                }
                else
                {
                    TPresenter presenter = (TPresenter)Activator.CreateInstance( presenterType, arguments.ToArray() );
                    // Cached by the resolved concrete type, so requests through an interface and
                    // through the class itself share one instance.
                    singlePresenters.Add( presenterType, presenter );
                    return presenter;
                }
            }

            return (TPresenter)Activator.CreateInstance( presenterType, arguments.ToArray() );
        }

        /// <summary>
        /// Returns a class type unchanged. For an interface, it scans the assemblies and their
        /// types in order and returns the first type with an interface of the same simple name, or
        /// throws if none is found.
        /// </summary>
        private Type GetPresenterType(Type presenterType)
        {
            if (presenterType.IsInterface)
            {
                foreach (Assembly assembly in presenterAssemblies)
                {
                    Type[] types = assembly.GetTypes();
                    foreach (Type type in types)
                    {
                        if (type.GetInterface(presenterType.Name) != null)
                        {
                            return type;
                        }
                    }
                }

                throw new Exception(CultureStrings.PresenterTypeNotFound + presenterType.ToString());
            }
            
            return presenterType;
        }

        protected delegate object GetPresenterDelegate( object controller, object[] parameters );

        protected Dictionary<Type, GetPresenterDelegate> customPresenters = new Dictionary<Type, GetPresenterDelegate>();
        private Dictionary<Type, object> singlePresenters = new Dictionary<Type, object>();
        private List<Assembly> presenterAssemblies;
        private IPresenterLoader presenterLoader;
        private Form mainForm;
    }
}
