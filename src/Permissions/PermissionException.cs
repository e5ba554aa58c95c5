/*
 * Signals a denied permission. The message is a localized prefix followed by the permission name,
 * and Permission holds the denied permission, or null for the parameterless constructor.
 */
using System;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CommonUnits.Permissions {
	public class PermissionException : Exception {
		private Permission permission;

		public PermissionException() : base(CultureStrings.PermissionCommonError)
		{
		}

		public PermissionException(Permission permission) : base(CultureStrings.PermissionDeniedError + " " + permission.Name)
		{
			this.permission = permission;
		}
		public Permission Permission {
			get { return permission; }
			set { permission = value; }
		}
	}
}
