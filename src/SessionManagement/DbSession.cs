/*
 * Session whose gateways are built by reflection and cached per session. GetGateway resolves the
 * requested type, mapping an interface to the first type in the loader's assemblies that
 * implements an interface with that simple name. It returns the cached instance if one exists.
 * Otherwise it constructs the gateway with the subclass's ContextManager and the session's
 * PermissionChecker.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using QuaneRen.MP2003.CommonUnits.DataAccess;

namespace QuaneRen.MP2003.CommonUnits.SessionManagement
{
    public abstract class DbSession : BaseSession
    {
        public DbSession(User user, IGatewayLoader gatewayLoader) : base(user)
        {
            if (gatewayLoader == null) throw new ArgumentNullException("gatewayLoader");
            this.gatewayLoader = gatewayLoader;
            this.gatewayAssemblies = new List<Assembly>(gatewayLoader.GatewayAssemblies);
        }

        /// <summary>
        /// Synchronized locks on this session, so two threads cannot create the same gateway twice;
        /// the argument list is built even when the cache answers.
        /// </summary>
        [MethodImpl( MethodImplOptions.Synchronized )]
        public override TGateway GetGateway<TGateway>()
        {
            List<object> arguments = new List<object>();
            arguments.Add(ContextManager);
            arguments.Add(PermissionChecker);

            Type gatewayType = GetGatewayType(typeof(TGateway));

            if ( gateways.ContainsKey( gatewayType ) )
            {
                return (TGateway)gateways[gatewayType];
            }

            // Each gateway class needs a constructor accepting the context manager and the
            // permission checker, in that order.
            TGateway gateway = (TGateway) Activator.CreateInstance( gatewayType, arguments.ToArray() );
            gateways.Add( gatewayType, gateway );

            return gateway;
        }

        private Type GetGatewayType(Type gatewayType)
        {
            if (gatewayType.IsInterface)
            {
                foreach (Assembly assembly in gatewayAssemblies)
                {
                    Type[] types = assembly.GetTypes();
                    foreach (Type type in types)
                    {
                        if (type.GetInterface(gatewayType.Name) != null)
                        {
                            return type;
                        }
                    }
                }

                throw new Exception(CultureStrings.GatewayTypeNotFound + gatewayType.ToString());
            }
            
            return gatewayType;
        }

        protected abstract IDbContextManager ContextManager
        {
            get;
        }

        protected Dictionary<Type, object> gateways = new Dictionary<Type, object>();

        protected IGatewayLoader gatewayLoader;
        protected List<Assembly> gatewayAssemblies;
    }
}
