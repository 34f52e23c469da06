namespace Alrizo.Objects
{
    using Newtonsoft.Json;
    using System.ComponentModel;

    /// <summary>
    /// used to model payment object of an Order
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]    
    public class OrderPayment : TableModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrderPayment" /> class.
        /// </summary>
        public OrderPayment()
            : this(0, "", OrderPaymentType.Unknown) 
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderPayment" /> class.
        /// </summary>
        public OrderPayment(string id, OrderPaymentType paymentType, int amount)
            : this(amount, id, paymentType) 
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderPayment" /> class.
        /// </summary>
        protected OrderPayment(int amount, string id, OrderPaymentType paymentType)
            : base(id) 
        {
            // The default constructor leaves Amount at 0 and PaymentType at Unknown, which still
            // satisfy Required.Always when serialized.
            Amount = amount;
            PaymentType = paymentType;
        }

        /// <summary>
        /// Gets or sets the amount.
        /// </summary>
        /// <value>The amount</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Amount")]
        [Description("The amount in US Cents.")]
        public int Amount
        {
            // Required.Always on a non-nullable int rejects JSON where the amount is missing or
            // null, but 0 is accepted.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the order id.
        /// </summary>
        /// <value>The order id</value>
        [JsonProperty]
        [DisplayName("Order ID")]
        [Description("The unique id for the Order.")]
        public string OrderId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the order.
        /// </summary>
        /// <value>The order.</value>
        public virtual Order Order
        {
            // Not serialized; OrderId is the JSON link back to the owning order.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the type of the payment.
        /// </summary>
        /// <value>The type of the payment</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Payment Type")]
        [Description("This payment's payment type.")]
        public OrderPaymentType PaymentType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the PaymentSubType
        /// </summary>
        /// <value>The PaymentSubType</value>
        [JsonProperty]
        [DisplayName("Payment Sub Type")]
        [Description("A description of the payment type that may be used for reporting purposes.")]
        public string PaymentSubType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets TipAmount
        /// </summary>
        /// <value>The TipAmount</value>
        [JsonProperty]
        [DisplayName("Tip Amount")]
        [Description("Tip amount in US cents in case it is defined, otherwise send a 'null'.")]
        public int? TipAmount
        {
            // Nullable so "no tip given" (null) stays distinct from a tip of 0.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets GatewayData
        /// </summary>
        /// <value>The GatewayData</value>
        [JsonProperty]
        [DisplayName("Gateway Data")]
        [Description("Gateway payment data.")]
        public OrderPaymentGatewayData GatewayData
        {
            // Null when the payment has no gateway details; nothing here creates it.
            get;
            set;
        }
    }
}
