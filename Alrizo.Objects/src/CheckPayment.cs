namespace Alrizo.Objects {
    using System.ComponentModel;

    using Newtonsoft.Json;

    /// <summary>
    /// Defines a payment request.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CheckPayment : MetaDataModel<CheckPayment> {
        /// <summary>
        /// Gets or sets the amount.
        /// </summary>
        /// <value>The amount.</value>
        [JsonProperty]
        [DisplayName("Amount")]
        [Description("Amount of payment.")]
        public int Amount { get; set; }
        /// <summary>
        /// Gets or sets the auth code.
        /// </summary>
        /// <value>The auth code.</value>
        [JsonProperty]
        [DisplayName("Auth Code")]
        [Description("Auth code from Shift4 payment integration.")]
        public string AuthCode { get; set; }
        /// <summary>
        /// Gets or sets the card exp date.
        /// </summary>
        /// <value>The card exp date.</value>
        [JsonProperty]
        [DisplayName("Card Exp Date")]
        [Description("Card exp date (in format 1118 not 11/18).")]
        public string CardExpDate { get; set; }
        /// <summary>
        /// Gets or sets the name of the card holder.
        /// </summary>
        /// <value>The name of the card holder.</value>
        [JsonProperty]
        [DisplayName("Card Holder Name")]
        [Description("Name on card.")]
        public string CardHolderName { get; set; }
        /// <summary>
        /// Gets or sets the card last4.
        /// </summary>
        /// <value>The card last4.</value>
        [JsonProperty]
        [DisplayName("Card Last 4")]
        [Description("Last 4 of card.")]
        public string CardLast4 { get; set; }
        /// <summary>
        /// Gets or sets the type of the card.
        /// </summary>
        /// <value>The type of the card.</value>
        [JsonProperty]
        [DisplayName("Card Type")]
        [Description("Card issuer (visa, amex, etc).")]
        public string CardType { get; set; }
        /// <summary>
        /// Gets or sets the check id.
        /// </summary>
        /// <value>The check id.</value>
        [JsonProperty]
        [DisplayName("Check ID")]
        [Description("The ID of the Check that we are adding payment on.")]
        public string CheckId { get; set; }
        /// <summary>
        /// Gets or sets the employee id.
        /// </summary>
        /// <value>The employee id.</value>
        [JsonProperty]
        [DisplayName("Employee ID")]
        [Description("Employee ID to attribute payment to.")]
        public string EmployeeId { get; set; }
        /// <summary>
        /// Gets or sets the gateway id.
        /// </summary>
        /// <value>The gateway id.</value>
        [JsonProperty]
        [DisplayName("Gateway ID")]
        [Description("ID from gateway.")]
        public string GatewayId { get; set; }
        /// <summary>
        /// Gets or sets the invoice number.
        /// </summary>
        /// <value>The invoice number.</value>
        [JsonProperty]
        [DisplayName("Invoice Number")]
        [Description("Invoice number from shift4.")]
        public string InvoiceNumber { get; set; }
        /// <summary>
        /// Gets or sets the type of the payment.
        /// </summary>
        /// <value>The type of the payment.</value>
        [JsonProperty]
        [DisplayName("Payment Type")]
        [Description("The type of this payment.")]
        public CheckPaymentType PaymentType { get; set; }
        /// <summary>
        /// Gets or sets the tip.
        /// </summary>
        /// <value>The tip.</value>
        [JsonProperty]
        [DisplayName("Tip")]
        [Description("Tip Amount.")]
        public int Tip { get; set; }
        /// <summary>
        /// Gets or sets the token.
        /// </summary>
        /// <value>The token.</value>
        [JsonProperty]
        [DisplayName("Token")]
        [Description("The payment token.")]
        public string Token { get; set; }
        /// <summary>Public Constructor</summary>
        public CheckPayment() : this(0, "", "", "", "", "", "", "", "", "", CheckPaymentType.Credit, 0, "") { }
        /// <summary>Public Constructor</summary>
        /// <param name="amount">Amount.</param>
        /// <param name="authCode">Auth code.</param>
        /// <param name="cardExpDate">Card exp date.</param>
        /// <param name="cardHolderName">Card holder name.</param>
        /// <param name="cardLast4">Card last4.</param>
        /// <param name="cardType">Card type.</param>
        /// <param name="checkId">Check id.</param>
        /// <param name="employeeId">Employee id.</param>
        /// <param name="gatewayId">Gateway id.</param>
        /// <param name="invoiceNumber">Invoice number.</param>
        /// <param name="paymentType">Payment type.</param>
        /// <param name="tip">tip.</param>
        /// <param name="token">Token.</param>
        protected CheckPayment(int amount, string authCode, string cardExpDate, string cardHolderName, string cardLast4,
                               string cardType, string checkId, string employeeId, string gatewayId,
                               string invoiceNumber, CheckPaymentType paymentType, int tip, string token) {
            // Amount and Tip are whole ints. The parameterless constructor sets them to 0, sets
            // every string to empty rather than null, and makes Credit the default PaymentType.
            Amount = amount;
            AuthCode = authCode;
            // Per its description, CardExpDate holds four digits with no separator, such as "1118"
            // for 11/18.
            CardExpDate = cardExpDate;
            CardHolderName = cardHolderName;
            CardLast4 = cardLast4;
            CardType = cardType;
            CheckId = checkId;
            EmployeeId = employeeId;
            GatewayId = gatewayId;
            InvoiceNumber = invoiceNumber;
            PaymentType = paymentType;
            Tip = tip;
            Token = token;
        }
    }
}
