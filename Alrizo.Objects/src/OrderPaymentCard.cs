namespace Alrizo.Objects
{
    using Newtonsoft.Json;
    using System.ComponentModel;

    /// <summary>
    /// used to model  payment gateway card object of an Order payment
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class OrderPaymentCard : TableModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrderPaymentCard" /> class.
        /// </summary>
        public OrderPaymentCard()
            : this("")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderPaymentCard" /> class.
        /// </summary>
        public OrderPaymentCard(string id)
            : base(id)
        {
        }

        /// <summary>
        /// Gets or sets the Type
        /// </summary>
        /// <value>The Type</value>
        [JsonProperty]
        [DisplayName("Type")]
        [Description("The type of credit card.")]
        public OrderCardType Type
        {
            // With no explicit value, this defaults to the first member of OrderCardType, so an
            // unset card type still serializes as that code.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets Last4Digits
        /// </summary>
        /// <value>The Last4Digits</value>
        [JsonProperty]
        [DisplayName("Last4Digits")]
        [Description("Card last 4 digits.")]
        public string Last4Digits
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets ExpirationDate
        /// </summary>
        /// <value>The ExpirationDate</value>
        [JsonProperty]
        [DisplayName("ExpirationDate")]
        [Description("Card expiration date.")]
        public string ExpirationDate
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets HolderName
        /// </summary>
        /// <value>The HolderName</value>
        [JsonProperty]
        [DisplayName("HolderName")]
        [Description("Name on the card.")]
        public string HolderName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets Token
        /// </summary>
        /// <value>The Token</value>
        [JsonProperty]
        [DisplayName("Token")]
        [Description("This field is used to specify a card token. <= 16 characters.")]
        public string Token
        {
            // The length limit in the description is not enforced by this class.
            get;
            set;
        }
    }
    /// <summary>
    /// used to model gateway data object of an Order payment
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class OrderPaymentGatewayData : TableModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrderPaymentGatewayData" /> class.
        /// </summary>
        public OrderPaymentGatewayData()
            : this("")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderPaymentGatewayData" /> class.
        /// </summary>
        public OrderPaymentGatewayData(string id)
            : base(id)
        {
        }
        /// <summary>
        /// Gets or sets the Card
        /// </summary>
        /// <value>The Card</value>
        [JsonProperty] 
        [DisplayName("Card")]
        [Description("The amount of this tax.")]
        public OrderPaymentCard Card
        {
            // The display description on this and the next two members does not match the property
            // it is attached to; the labels are what UI code reads.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Transaction
        /// </summary>
        /// <value>The Transaction</value>
        [JsonProperty]
        [DisplayName("Transaction")]
        [Description("The name of this tax.")]
        public OrderPaymentTransaction Transaction
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets UniversalToken
        /// </summary>
        /// <value>The UniversalToken</value>
        [JsonProperty]
        [DisplayName("UniversalToken")]
        [Description("The unique identifier for the Order.")]
        public string UniversalToken
        {
            // May be null; no constructor sets it.
            get;
            set;
        }

    }

    /// <summary>
    /// used to model the transaction object of an Order payment's gateway data
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class OrderPaymentTransaction : TableModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrderPaymentTransaction" /> class.
        /// </summary>
        public OrderPaymentTransaction()
            : this("")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderPaymentTransaction" /> class.
        /// </summary>
        public OrderPaymentTransaction(string id)
            : base(id)
        {
        }
        /// <summary>
        /// Gets or sets AuthorizationCode
        /// </summary>
        /// <value>The AuthorizationCode</value>
        [JsonProperty]
        [DisplayName("AuthorizationCode")]
        [Description("The transaction authorization code provided by the consumer’s issuing bank. It is provided in a response if an online authorization or sale request is approved.")]
        public string AuthorizationCode
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets Invoice
        /// </summary>
        /// <value>The Invoice</value>
        [JsonProperty]
        [DisplayName("Invoice")]
        [Description("An invoice number serves as a unique key that identifies a transaction within a batch in Shift4 Payments' Gateway.")]
        public string Invoice
        {
            // Only a string holder; uniqueness of the invoice within a batch is not checked here.
            get;
            set;
        }
    }

   
}
