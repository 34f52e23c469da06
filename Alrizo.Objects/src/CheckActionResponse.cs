using System.ComponentModel;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
    /// <summary>
    /// An object used for returning the response of a check action.
    /// </summary>
   [JsonObject(MemberSerialization.OptIn)]
   public abstract class CheckActionResponse : MetaDataModel<CheckActionResponse>
    {
		/// <summary>
		/// Initializes a new instance of the <see cref="CheckActionResponse"/> class.
		/// </summary>
		public CheckActionResponse() : this(null, "", true)
		{
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckActionResponse"/> class.
		/// </summary>
		/// <param name="check">The updated check.</param>
		/// <param name="errorMessage">The error message if success is false.</param>
		/// <param name="success">Whether the action was successful or not.</param>
		protected CheckActionResponse(Check check, string errorMessage, bool success)
		{
			// The default constructor passes a null check with Success true, so a failed response
			// usually carries no check.
			Check = check;
			ErrorMessage = errorMessage;
			Success = success;
		}

        /// <summary>
        /// Gets or sets the updated check for the given check action
        /// </summary>
        /// <value>The updated Check model with status changed.</value>
        [JsonProperty]
        [DisplayName("Check")]
        [Description("If action succeeds, we respond with the updated check object.")]
        public Check Check { get; set; }

        /// <summary>
        /// Gets or sets the error message if the action failed.
        /// </summary>
        /// <value>The error message.</value>
        [JsonProperty]
        [DisplayName("Error Message")]
        [Description("If the action failed, this will provide some details.")]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets whether the action was successful or not.
        /// </summary>
        /// <value>True if it succeeds, False if it does not.</value>
        [JsonProperty]
        [DisplayName("Success")]
        [Description("Indicates whether the action succeeded at the POS.")]
        public bool Success { get; set; }

        /// <summary>
        /// Gets or sets a user-friendly message that can be passed back to a user of the mobile device.
        /// </summary>
        /// <value>A message that can be passed back to the user.</value>
        [JsonProperty]
        [DisplayName("User Error Message")]
        [Description("If the action failed, this will have a user-friendly error message.")]
        public string UserErrorMessage { get; set; }

		/// <summary>
		/// Gets the Action being perfomed.
		/// </summary>
		/// <value>The Action done in the response.</value>
		public string Action { get; internal set; }
	
		/// <summary>
		/// Sets the error.
		/// </summary>
		/// <returns>The error.</returns>
		/// <param name="errorMessage">Error message.</param>
		/// <param name="userErrorMessage">User error message.</param>
		public void SetError(string errorMessage, string userErrorMessage = "")
		{
			// Setting an error always clears Success; the check already set is left in place.
			ErrorMessage = errorMessage;
			Success = false;
			// The user message defaults to an empty string, so a second call without it wipes an
			// earlier user message.
			UserErrorMessage = userErrorMessage;
		}
    }
}
