namespace Alrizo.Objects
{
    using Newtonsoft.Json;
    using System.ComponentModel;

    /// <summary>
    /// Represents the tax otbject of an Order
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class OrderTax : TableModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrderTax" /> class.
        /// </summary>
        public OrderTax()
            : this(0, "", "")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderTax" /> class.
        /// </summary>
        public OrderTax(int amount, string id, string name)
            : base(id)
        {
            // The amount is stored as given; this class never recomputes it from a rate.
            this.Amount = amount;
            this.Name = name;
        }

        /// <summary>
        /// Gets or sets the amount.
        /// </summary>
        /// <value>The amount</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Amount")]
        [Description("The amount of this tax.")]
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
        [Description("The name of this tax.")]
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
        [Description("The unique identifier for the Order.")]
        public string OrderId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tax has been remitted.
        /// </summary>
        /// <value><c>true</c> if remitted; otherwise, <c>false</c>.</value>
        [JsonProperty]
        [DisplayName("Is Remitted")]
        [Description("If the tax has been remitted.")]
        public bool IsRemitted
        {
            // Defaults to false, and no constructor sets it.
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
