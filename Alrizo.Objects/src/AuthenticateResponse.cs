using System;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
	/// <summary>
	/// Object used to respond to authentication operation.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class AuthenticateResponse : MetaDataModel<AuthenticateResponse>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AuthenticateResponse"/> class.
		/// </summary>
		public AuthenticateResponse()
			: this("", "", "", new List<Permission>(), true)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AuthenticateResponse"/> class.
		/// </summary>
		/// <param name="employeeId">Id of the employee who tried to login.</param>
		/// <param name="employeeName">Name of the employee who tried to login.</param>
		/// <param name="errorMessage">Error message.</param>
		/// <param name="permissions">Permissions.</param>
		/// <param name="success">success flag.</param>
		protected AuthenticateResponse(
			string employeeId,
			string employeeName,
			string errorMessage,
			List<Permission> permissions,
			bool success)
		{
			// The default constructor starts with Success true and an empty permission list, so
			// failure has to be set explicitly through SetError.
			EmployeeId = employeeId;
			EmployeeName = employeeName;
			ErrorMessage = errorMessage;
			Permissions = permissions;
			Success = success;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="AuthenticateResponse"/> class.
		/// </summary>
		/// <param name="canAccessAllChecks">obsolette.</param>
		/// <param name="employeeId">Id of the employee who tried to login.</param>
		/// <param name="employeeName">Name of the employee who tried to login.</param>
		/// <param name="errorMessage">Error message.</param>
		/// <param name="permissions">Permissions.</param>
		/// <param name="success">success flag.</param>
		[Obsolete("canAccessAllChecks is deprecated, please use Permissions instead.", true)]
		protected AuthenticateResponse(
			bool canAccessAllChecks,
			string employeeId,
			string employeeName,
			string errorMessage,
			List<Permission> permissions,
			bool success)
				: this(employeeId, employeeName, errorMessage, permissions, success)
		{
			// This constructor is marked obsolete as an error, so it can only be reached from code
			// that does not compile against it.
			CanAccessAllChecks = canAccessAllChecks;
		}

		/// <summary>
		/// Gets the permission.
		/// </summary>
		/// <returns>The permission.</returns>
		/// <param name="name">Name.</param>
		public bool GetPermission(string name)
		{
			var index = -1;
			var returnPermission = false;

			// The lookup relies on Permission equality matching by name alone, since the probe
			// object carries only the name.
			index = Permissions.IndexOf(new Permission(name));
			// An unknown permission counts as denied, and a null Permissions list throws here
			// instead.
			if (index >= 0)
				returnPermission = Permissions[index].Value;

			// Returns false both for a permission set to false and for one that is missing.
			return returnPermission;
		}

		/// <summary>
		/// Sets the employee.
		/// </summary>
		/// <returns>The employee.</returns>
		/// <param name="employeeId">Employee identifier.</param>
		/// <param name="employeeName">Employee name.</param>
		public void SetEmployee(string employeeId, string employeeName)
		{
			EmployeeId = employeeId;
			EmployeeName = employeeName;
		}

		/// <summary>
		/// Sets the error.
		/// </summary>
		/// <returns>The error.</returns>
		/// <param name="errorMessage">Error message.</param>
		/// <param name="userErrorMessage">User error message.</param>
		public void SetError(string errorMessage, string userErrorMessage = "")
		{
			// Setting an error always clears Success; a later success has to set it back
			// explicitly.
			ErrorMessage = errorMessage;
			Success = false;
			// The user message defaults to an empty string, so a second call without it wipes an
			// earlier user message.
			UserErrorMessage = userErrorMessage;
		}

		/// <summary>
		/// Sets the permission.
		/// </summary>
		/// <returns>The permission.</returns>
		/// <param name="name">Name.</param>
		/// <param name="value">Value.</param>
		public void SetPermission(string name, bool value)
		{
			var index = -1;

			// Finds an existing entry by name so that names stay unique: an existing entry is
			// updated, a new name is appended.
			index = Permissions.IndexOf(new Permission(name));
			if (index >= 0)
				Permissions[index].Value = value;
			else
				Permissions.Add(new Permission(name, value));
		}

        /// <summary>
        /// Gets or sets whether the authenticated user can access all checks or not.
        /// </summary>
        /// <value>True if they can access all checks, False if they cannot.</value>
        [JsonProperty]
        [DisplayName("Can Access All Checks")]
        [Description("Indicates whether the authenticated user can access all checks or not.")]
        [Obsolete("CanAccessAllChecks is deprecated, please use Permissions instead.", true)]
        public bool CanAccessAllChecks { get; set; }

        /// <summary>
        /// Gets or sets the employee identifier.
        /// </summary>
        /// <value>The employee identifier.</value>
        [JsonProperty]
        [DisplayName("Employee ID")]
        [Description("If authentication succeeds, we respond with Employee Name and ID")]
        public string EmployeeId { get; set; }

        /// <summary>
        /// Gets or sets the employee name.
        /// </summary>
        /// <value>The employee name.</value>
        [JsonProperty]
        [DisplayName("Employee Name")]
        [Description("If authentication succeeds, we respond with Employee Name and ID.")]
        public string EmployeeName { get; set; }

        /// <summary>
        /// Gets or sets the error message from the authentication operation.
        /// </summary>
        /// <value>The error message.</value>
        [JsonProperty]
        [DisplayName("Error Message")]
        [Description("If authentication fails, the error message provides details.")]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets a list of user permissions Mobile may need to call into certain Alrizo/transform end-points.
        /// </summary>
       /// <value>List of User Permissions.</value>
        [JsonProperty]
        [DisplayName("Permissions")]
        [Description("List of permissions this user is allowed to use.")]
        public List<Permission> Permissions { get; set; }

        /// <summary>
        /// Gets or sets whether the authentication operation was a success. Can be meshed with HttpStatusResponse.
        /// </summary>
        /// <value>True if it was successful, False if it was not.</value>
        [JsonProperty]
        [DisplayName("Success")]
        [Description("Indicates whether the authentication attempt succeeded at the POS.")]
        public bool Success { get; set; }

        /// <summary>
        ///  Gets or sets a user-friendly message that can be passed back to a user of the mobile device.
        /// </summary>
        /// <value>The user-friendly error message.</value>
        [JsonProperty]
        [DisplayName("User Error Message")]
        [Description("If the payment failed, this will have a user-friendly error message.")]
        public string UserErrorMessage { get; set; }
    }
}
