/*
 * Describes where and to whom an order is delivered, plus the restaurant's time estimate and any
 * instructions. Both public constructors start with fresh, empty Address and ContactInfo objects,
 * so neither is null after construction. SetAddress and SetContactInfo replace those objects with
 * new instances rather than editing the old ones.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
    [JsonObject(MemberSerialization.OptIn)]
    public class OrderDeliveryInfo : TableModel
    {
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Address")]
        [Description("The address where the order shall be delivered.")]
        public Address Address { get; set; }
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Contact Info")]
        [Description("Who to contact regarding the order.")]
        public ContactInfo ContactInfo { get; set; }
        [JsonProperty]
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

        public OrderDeliveryInfo() : this(new Address(), new ContactInfo(), DateTime.MinValue, "", "")
        { }

        /// <summary>
        /// Used by Order.SetDeliveryInfo; EstimatedAt starts at DateTime.MinValue and Instructions
        /// empty.
        /// </summary>
        public OrderDeliveryInfo(string id) : this(new Address(), new ContactInfo(), DateTime.MinValue, id, "")
        { }


        protected OrderDeliveryInfo(Address address, ContactInfo contactInfo,
            DateTime estimatedAt, string id, string instructions) : base(id)
        {
            Address = address;
            ContactInfo = contactInfo;
            EstimatedAt = estimatedAt;
            Instructions = instructions;
        }

        /// <summary>
        /// A new Address is built each time, so any other reference to the previous one keeps the
        /// old values.
        /// </summary>
        public void SetAddress(string id, string line1, string city, string state, string zipCode)
        {
            Address = new Address(id, line1, city, state, zipCode);
        }

        /// <summary>
        /// Replaces the contact with a new ContactInfo; the old instance is not changed.
        /// </summary>
        public void SetContactInfo(string id, string name, string phone)
        {
            ContactInfo = new ContactInfo(id, name, phone);
        }
    }
}
