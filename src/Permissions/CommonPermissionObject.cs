/*
 * Builds the standard create, browse, edit and delete permissions for one permission object. Each
 * permission shares the object's id and name and gets an operation name made from a localized verb
 * plus the object name. They are added to the base list in that order, so Permissions lists them
 * that way. Each concrete permission class fixes the shift value it passes to Permission.
 */
namespace QuaneRen.MP2003.CommonUnits.Permissions {
    public class CommonPermissionObject : PermissionObjectBase {
        private CreatePermission	createPermission;
		private BrowsePermission	browsePermission;
		private EditPermission		editPermission;
		private DeletePermission	deletePermission;

        /// <summary>
        /// permissionObjectName must not be null, because Permission rejects a null object name.
        /// </summary>
        public CommonPermissionObject(int id, string permissionObjectName) : base(id, permissionObjectName)
        {
			// Example: if the localized create verb is "Create" and the object is "Orders", the
			// name becomes "Create Orders".
			string opName = CultureStrings.CreateOperationName + " " + permissionObjectName;
			createPermission = new CreatePermission(id, opName, permissionObjectName, CultureStrings.CreateDescription);
			permissions.Add(createPermission);

			opName = CultureStrings.BrowseOperationName + " " + permissionObjectName;
			browsePermission = new BrowsePermission(id, opName, permissionObjectName, CultureStrings.BrowseDescription);
			permissions.Add(browsePermission);

			opName = CultureStrings.EditOperationName + " " + permissionObjectName;
			editPermission = new EditPermission(id, opName, permissionObjectName, CultureStrings.EditDescription);
			permissions.Add(editPermission);

			opName = CultureStrings.DeleteOperationName + " " + permissionObjectName;
			deletePermission = new DeletePermission(id, opName, permissionObjectName, CultureStrings.DeleteDescription);
			permissions.Add(deletePermission);
        }

		public CreatePermission CreatePermission {
			get { return createPermission; }
		}
		public BrowsePermission BrowsePermission {
			get { return browsePermission; }
		}
		public EditPermission EditPermission {
			get { return editPermission; }
		}
		public DeletePermission DeletePermission {
			get { return deletePermission; }
		}
	}

	/// <summary>
	/// Shift values here are create 0, edit 2 and delete 3. The constructors are internal, so only
	/// this assembly builds these permissions.
	/// </summary>
	public class CreatePermission : Permission {
		private static int shiftValue = 0;
		
		internal CreatePermission(int id, string name, string permissionObjectName, string description) : base(id, shiftValue, name, permissionObjectName, description)
		{
		}
	}
	public class DeletePermission : Permission {
		private static int shiftValue = 3;
		
		internal DeletePermission(int id, string name, string permissionObjectName, string description) : base(id, shiftValue, name, permissionObjectName, description)
		{
		}
	}
	public class EditPermission : Permission {
		private static int shiftValue = 2;
		
		internal EditPermission(int id, string name, string permissionObjectName, string description) : base(id, shiftValue, name, permissionObjectName, description)
		{
		}
	}
}
