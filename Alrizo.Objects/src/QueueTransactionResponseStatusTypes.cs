namespace Alrizo.Objects
{
	/// <summary>
	/// Record status describing whether the transaction response is an error or success.
	/// </summary>
	public class QueueTransactionResponseStatusTypes
	{
		#region Constants

		/// <summary>
		/// The transaction returned successfully.
		/// </summary>
		public const string OK = "ok";

		/// <summary>
		/// The transaction returned with an error.
		/// </summary>
		public const string ERROR = "error";

		#endregion Constants
	}
}
