namespace Alrizo.Objects {
    using System.Collections.Generic;
    using System.ComponentModel;

    using Newtonsoft.Json;

    /// <summary>
    /// Defines the response to a query for <see cref="Check">Checks</see>.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CheckQueryResponse : MetaDataModel<CheckQueryResponse> {
        /// <summary>
        /// Gets or sets the checks.
        /// </summary>
        /// <value>The checks.</value>
        [JsonProperty]
        [DisplayName("Checks")]
        [Description("If the query succeeds, the list of checks meeting the criteria.")]
        public List<Check> Checks { get; set; }
        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        /// <value>The error message.</value>
        [JsonProperty]
        [DisplayName("Error Message")]
        [Description("If the query failed, this will provide some details.")]
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:Alrizo.Objects.CheckQueryResponse"/> is success.
        /// </summary>
        /// <value><c>true</c> if success; otherwise, <c>false</c>.</value>
        [JsonProperty]
        [DisplayName("Success")]
        [Description("Indicates whether the query succeeded at the POS.")]
        public bool Success { get; set; }
        /// <summary>
        /// Gets or sets the user error message.
        /// </summary>
        /// <value>The user error message.</value>
        [JsonProperty]
        [DisplayName("User Error Message")]
        [Description("If the payment failed, this will have a user-friendly error message.")]
        public string UserErrorMessage { get; set; }
        /// <summary>Public Constructor.</summary>
        public CheckQueryResponse() : this(new List<Check>(), "", true) { }
        /// <summary>Public Constructor.</summary>
        /// <param name="checks">Checks.</param>
        /// <param name="errorMessage">Error message.</param>
        /// <param name="success">Success.</param>
        protected CheckQueryResponse(List<Check> checks, string errorMessage, bool success) {
            // The default constructor passes a new empty list so AddCheck works straight away. A
            // subclass that passes null here makes AddCheck throw.
            Checks = checks;
            ErrorMessage = errorMessage;
            Success = success;
        }
        /// <summary>Add a check.</summary>
        /// <param name="check">Check.</param>
        public void AddCheck(Check check) {
            // This appends without checking for duplicates or null, so the same check can appear
            // more than once.
            Checks.Add(check);
        }
        /// <summary>Sets the error.</summary>
        /// <param name="errorMessage">Message to set explicitly.</param>
        /// <param name="userErrorMessage">Optional message that the cashier must see.</param>
        public void SetError(string errorMessage, string userErrorMessage = "") {
            // This marks the query failed together with the messages. The default constructor
            // leaves UserErrorMessage null, so it only gets a value here or when set directly.
            ErrorMessage = errorMessage;
            Success = false;
            UserErrorMessage = userErrorMessage;
        }
    }
}
