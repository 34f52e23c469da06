/*
 * Holds a coupon's amount and description for an order. The public three-argument constructor
 * takes (id, description, amount) and passes them reordered to the protected one, which gives id
 * to the base; no constructor sets OrderId or Order.
 */
using System.ComponentModel;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
    [JsonObject(MemberSerialization.OptIn)]
    public class OrderCoupon : TableModel
    {
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Amount")]
        [Description("The amount of the coupon in US Cents.")]
        public int Amount { get; set; }
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Description")]
        [Description("The text to identify a coupon.")]
        public string Description { get; set; }
        [JsonProperty]
        [DisplayName("OrderID")]
        [Description("A unique identifier for the order.")]
        public string OrderId { get; set; }
        public virtual Order Order { get; set; }

        /// <summary>
        /// Gives amount 0 and an empty description and id.
        /// </summary>
        public OrderCoupon() : this(0, "", "")
        { }

        public OrderCoupon(string id, string description, int amount): this(amount, description, id)
        { }

        protected OrderCoupon(int amount, string description, string id) : base(id)
        {
            Amount = amount;
            Description = description;
        }
    }
}
