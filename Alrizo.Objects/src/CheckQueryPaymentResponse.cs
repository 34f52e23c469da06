namespace Alrizo.Objects {
    using System.ComponentModel;

    using Newtonsoft.Json;

    /// <summary>
    /// Defines the response to a query for a <see cref="Alrizo.Objects.CheckPayment">Payment</see>.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CheckQueryPaymentResponse : MetaDataModel<CheckQueryPaymentResponse> {
        /// <summary>
        /// Gets or sets the payment.
        /// </summary>
        /// <value>The payment.</value>
        [JsonProperty]
        [DisplayName("Payment")]
        [Description("If query succeeds, we respond with the payment.")]
        public CheckPayment Payment { get; set; }
        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        /// <value>The error message.</value>
        [JsonProperty]
        [DisplayName("Error Message")]
        [Description("If the query failed, this will provide some details.")]
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:Alrizo.Objects.CheckQueryPaymentResponse"/> is success.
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
        public CheckQueryPaymentResponse() : this("", null, true) { }
        /// <summary>Public Constructor.</summary>
        /// <param name="errorMessage">Error message.</param>
        /// <param name="payement">Payment.</param>
        /// <param name="success">Success.</param>
        protected CheckQueryPaymentResponse(string errorMessage, CheckPayment payement, bool success) {
            // New responses start out as successful with a null Payment. A failure has to be
            // signalled through SetError, or by setting Success to false directly.
            ErrorMessage = errorMessage;
            Payment = payement;
            Success = success;
        }
        /// <summary>Sets the error.</summary>
        /// <param name="errorMessage">Message to set explicitly.</param>
        /// <param name="userErrorMessage">Optional message that the cashier must see.</param>
        public void SetError(string errorMessage, string userErrorMessage = "") {
            // This sets Success to false together with the messages, so a response that carries an
            // error never reports success. It also overwrites any earlier UserErrorMessage, with
            // "" when none is given.
            ErrorMessage = errorMessage;
            Success = false;
            UserErrorMessage = userErrorMessage;
        }
    }
}
