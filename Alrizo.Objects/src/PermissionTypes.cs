namespace Alrizo.Objects
{
	/// <summary>
	/// List of permissions used via the POS HTTP API.
	/// </summary>
	public class PermissionTypes
	{
		#region Constants

		/// <summary>
		/// The permission to access all checks.
		/// </summary>
		public const string CAN_ACCESS_ALL_CHECKS = "canAccessAllChecks";

		/// <summary>
		/// The permission to reorder items.
		/// </summary>
		public const string CAN_REORDER = "canReorder";

		#endregion Constants
	}
}
