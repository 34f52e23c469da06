namespace Alrizo.Objects {
    using System.ComponentModel;

    using Newtonsoft.Json;

    /// <summary>
    /// Defines a request to get a <see cref="Alrizo.Objects.CheckPayment">Payment</see>.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CheckQueryPaymentParameters : MetaDataModel<CheckQueryPaymentParameters> {
        /// <summary>
        /// Gets or sets the check id.
        /// </summary>
        /// <value>The check id.</value>
        [JsonProperty]
        [DisplayName("Check ID")]
        [Description("The ID of Check that we want to get the payment on.")]
        public string CheckId { get; set; }
        /// <summary>
        /// Gets or sets the unique ID of the check payment.
        /// </summary>
        /// <value>The check payment id.</value>
        [JsonProperty]
        [DisplayName("Check Payment ID")]
        [Description("The ID of the payment we want to get.")]
        public string CheckPaymentId { get; set; }
        /// <summary>Public Constructor</summary>
        public CheckQueryPaymentParameters() : this("", "") { }
        /// <summary>Public Constructor</summary>
        /// <param name="checkId">Check Id.</param>
        /// <param name="checkPaymentId">Check Payment Id.</param>
        protected CheckQueryPaymentParameters(string checkId, string checkPaymentId) {
            // Both ids start empty rather than null, so the JSON carries "" when a caller sets
            // neither.
            CheckId = checkId;
            CheckPaymentId = checkPaymentId;
        }
    }
}
