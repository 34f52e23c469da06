namespace Alrizo.Objects
{
	/// <summary>
	/// List of actions allowed via the POS HTTP API.
	/// </summary>
	public class ActionTypes
	{
		#region Constants

		/// <summary>
		/// The action to add a payment to a check.
		/// </summary>
		public const string ADD_PAYMENT = "addPayment";

		/// <summary>
		/// The action to add an item to a check.
		/// </summary>
		public const string ADD_ITEM = "addItem";

		/// <summary>
		/// The action to create an object.
		/// </summary>
		public const string CREATE = "create";

		/// <summary>
		/// The action to delete an object.
		/// </summary>
		public const string DELETE = "delete";

		/// <summary>
		/// The action to login a user.
		/// </summary>
		public const string LOGIN = "login";

		/// <summary>
		/// The action to query the status for a specific check.
		/// </summary>
		public const string QUERY_CHECK = "queryCheck";

		/// <summary>
		/// The action to query the status for a specific payment.
		/// </summary>
		public const string QUERY_PAYMENT = "queryPayment";

		/// <summary>
		/// The action to query the status of a specific sale.
		/// </summary>
		public const string QUERY_SALE = "querySale";

		/// <summary>
		/// The action to delete a range of objects.
		/// </summary>
		public const string RANGE_DELETE = "rangeDelete";

		/// <summary>
		/// The action to reorder an item on a check.
		/// </summary>
		public const string REORDER_ITEM = "reorderItem";

		/// <summary>
		/// The action to resync data.
		/// </summary>
		public const string RESYNC = "resync";

		/// <summary>
		/// The action to start a check.
		/// </summary>
		public const string START_CHECK = "startCheck";

		/// <summary>
		/// The action to check the status of the current device.
		/// </summary>
		public const string STATUS_CHECK = "status-check";

		/// <summary>
		/// The action to update an object.
		/// </summary>
		public const string UPDATE = "update";

		/// <summary>
		/// The action to upsert an object.
		/// </summary>
		public const string UPSERT = "upsert";

		/// <summary>
		/// The action to ping the file server
		/// </summary>
		public const string PING = "ping";

		#endregion Constants
	}
}
