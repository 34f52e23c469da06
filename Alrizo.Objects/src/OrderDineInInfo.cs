/*
 * Holds the contact, time estimate and instructions for a dine-in order. Both public constructors
 * start with an empty ContactInfo, so ContactInfo is non-null after construction, and EstimatedAt
 * starts at DateTime.MinValue. SetContactInfo swaps in a new ContactInfo instead of editing the
 * existing one.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
    [JsonObject(MemberSerialization.OptIn)]
    public class OrderDineInInfo : TableModel
    {
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Contact Info")]
        [Description("Who to contact regarding the order.")]
        public ContactInfo ContactInfo { get; set; }
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Estimated At")]
        [Description("The time that the delivery is estimated by restaurant to occur.")]
        public DateTime EstimatedAt { get; set; }
        /** Any special instructions. **/
        [JsonProperty]
        [DisplayName("Instructions")]
        [Description("Any special instructions given in the context of delivering the order.")]
        public string Instructions { get; set; }
        [JsonProperty]
        [DisplayName("Order ID")]
        [Description("A unique identifier for the order.")]
        public string OrderId { get; set; }
        public virtual Order Order { get; set; }

        public OrderDineInInfo() : this(new ContactInfo(), DateTime.MinValue, "", "")
        { }

        /// <summary>
        /// Used by Order.SetDineInInfo, which supplies only the id; the contact is filled in
        /// afterwards through SetContactInfo.
        /// </summary>
        public OrderDineInInfo(string id) : this(new ContactInfo(), DateTime.MinValue, id, "")
        { }

        protected OrderDineInInfo(ContactInfo contactInfo, DateTime estimatedAt, string id, string instructions) : base(id)
        {
            ContactInfo = contactInfo;
            EstimatedAt = estimatedAt;
            Instructions = instructions;
        }

        /// <summary>
        /// A new ContactInfo is built each time, so references to the previous one keep its old
        /// values.
        /// </summary>
        public void SetContactInfo(string id, string name, string phone)
        {
            ContactInfo = new ContactInfo(id, name, phone);
        }
    }
}
