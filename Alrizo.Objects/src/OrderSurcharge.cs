namespace Alrizo.Objects
{
    using Newtonsoft.Json;
    using System.ComponentModel;

    /// <summary>
    /// Represents the surcharge object of an Order
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class OrderSurcharge : TableModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrderSurcharge" /> class.
        /// </summary>
        public OrderSurcharge()
            : this(0, "", "")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderSurcharge" /> class.
        /// </summary>
        public OrderSurcharge(int amount, string id, string name)
            : base(id)
        {
            // Amount is an integer with no unit checked here; negative values are not rejected.
            this.Amount = amount;
            this.Name = name;
        }

        /// <summary>
        /// Gets or sets the amount.
        /// </summary>
        /// <value>The amount</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Amount")]
        [Description("The amount of this surcharge.")]
        public int Amount
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Name")]
        [Description("The name of the surcharge.")]
        public string Name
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
        [Description("The unique identifier for this Order.")]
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
