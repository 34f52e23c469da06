namespace Alrizo.Objects
{
    using Newtonsoft.Json;
    using System.ComponentModel;

    /// <summary>
    /// The tip object of an Order.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class OrderTip : TableModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrderTip" /> class.
        /// </summary>
        public OrderTip()
            : this(0, "", OrderTipType.UNKNOWN)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderTip" /> class.
        /// </summary>
        public OrderTip(int amount, string id, OrderTipType type)
            : base(id)
        {
            // The default constructor uses UNKNOWN as the tip type.
            this.Amount = amount;
            this.Type = type;
        }

        /// <summary>
        /// Gets or sets the amount.
        /// </summary>
        /// <value>The amount</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Amount")]
        [Description("The amount of this tip.")]
        public int Amount
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Tip Type")]
        [Description("The type of this tip.")]
        public OrderTipType Type
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the order id.
        /// </summary>
        /// <value>The order id</value>
        [JsonProperty]
        [DisplayName("Order ID")]
        [Description("The unique identifier for the Order.")]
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
            // Not serialized; OrderId is the JSON link to the order.
            get;
            set;
        }
    }
}
