namespace Alrizo.Objects
{
    using Newtonsoft.Json;
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Represents pickup information for an Order
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class OrderPickupInfo : TableModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrderPickupInfo" /> class.
        /// </summary>
        public OrderPickupInfo() 
            : this(new ContactInfo(), DateTime.MinValue, "")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderPickupInfo" /> class.
        /// </summary>
        public OrderPickupInfo(string id) 
            : this(new ContactInfo(), DateTime.MinValue, id)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderPickupInfo" /> class.
        /// </summary>
        protected OrderPickupInfo(ContactInfo contactInfo, DateTime estimatedAt, string id)
            : base(id)
        {
            // The default constructors supply an empty ContactInfo so the required ContactInfo
            // property is never null after construction.
            this.ContactInfo = contactInfo;
            // DateTime.MinValue stands for "not yet estimated" when no time is given.
            this.EstimatedAt = estimatedAt;
        }

        /// <summary>
        /// Set the contact info
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="name">name</param>
        /// <param name="phone">phone</param>
        public void SetContactInfo(string id, string name, string phone)
        {
            // Replaces the whole ContactInfo object, so a reference held to the old one no longer
            // reflects this pickup.
            this.ContactInfo = new ContactInfo(id, name, phone);
        }

        /// <summary>
        /// Gets or sets the contact info.
        /// </summary>
        /// <value>The contact info.</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Contact Info")]
        [Description("The contact info for the delivery.")]
        public ContactInfo ContactInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the estimated at.
        /// </summary>
        /// <value>The estimated at.</value>
        [JsonProperty]
        [DisplayName("Estimated At")]
        [Description("The time the restaurant expects the customer to receive the delivery order.")]
        public DateTime EstimatedAt
        {
            // Serialized as a plain DateTime; the Kind of the value decides how Newtonsoft.Json
            // writes the offset.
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
        /// gets or sets the pickup instructions
        /// </summary>
        [JsonProperty]
        [DisplayName("Instructions")]
        [Description("Special instructions for the pickup")]
        public string Instructions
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
