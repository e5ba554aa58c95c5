/*
 * Base for database gateways. It holds a context manager and a permission checker, both required
 * at construction, and exposes them to subclasses. ReservePK gets a key through a short-lived
 * context from the manager.
 */
using System;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.Permissions;

namespace QuaneRen.MP2003.CommonUnits.GatewayManagement {
	public abstract class BaseDbGateway {
		private IDbContextManager contextManager;
		private IPermissionChecker permissionChecker;

		/// <summary>
		/// Both collaborators are checked for null here, so subclasses can use the properties
		/// without checking.
		/// </summary>
		public BaseDbGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker) {
			if (contextManager == null)
				throw new ArgumentNullException("contextManager");
			if (permissionChecker == null)
				throw new ArgumentNullException("permissionChecker");
			this.contextManager = contextManager;
			this.permissionChecker = permissionChecker;
		}

		protected IDbContextManager ContextManager {
			get { return contextManager; }
		}

		protected IPermissionChecker PermissionChecker {
			get { return permissionChecker; }
		}

		/// <summary>
		/// Opens its own context just to reserve the key and disposes it afterwards.
		/// </summary>
		protected int ReservePK(string tableName, string fieldName) {
			using(IDbAccessContext context = ContextManager.CreateContext()) {
				// The using block disposes the context even when ReservePK throws; the key is
				// obtained before disposal.
				return context.ReservePK(tableName, fieldName);
			}
		}
	}
}
