namespace Alrizo.Objects
{
    using Newtonsoft.Json;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// A contact object describes who dropped off or will be picking up the order.
    /// </summary>
    [JsonObject(MemberSerialization = MemberSerialization.OptOut)]
    public class ContactInfo : TableModel
    {
        #region Properties

        /// <summary>
        /// Gets or sets the name of the person.
        /// </summary>
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Name")]
        [Description("The contact's name.")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the number to reach the person.
        /// </summary>
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Phone")]
        [Description("The contact's phone number.")]
        public string Phone { get; set; }

        /// <summary>
        /// Gets or sets the Delivery Info Id.
        /// </summary>
        [JsonProperty]
        [DisplayName("Delivery Info Id")]
        [Description("The unique identifier for the Delivery Info.")]
        public string DeliveryInfoId { get; set; }

        /// <summary>
        /// Gets or sets the delivery info object.
        /// </summary>
        public virtual OrderDeliveryInfo DeliveryInfo { get; set; }

        /// <summary>
        /// Gets or sets the Dine In Info Id.
        /// </summary>
        [JsonProperty]
        [DisplayName("Dine-In Info Id")]
        [Description("The unique identifier for the Dine-In Info.")]
        public string DineInInfoId { get; set; }

        /// <summary>
        /// Gets or sets the dine in info object.
        /// </summary>
        public virtual OrderDineInInfo DineInInfo { get; set; }

        /// <summary>
        /// Gets or sets the Pickup Info Id.
        /// </summary>
        [JsonProperty]
        [DisplayName("Pickup Info Id")]
        [Description("The unique identifier for the Pickup Info.")]
        public string PickupInfoId { get; set; }

        /// <summary>
        /// Gets or sets the pickup info object.
        /// </summary>
        public virtual OrderPickupInfo PickupInfo { get; set; }

        #endregion Properties

        #region Life cycle

        /// <summary>
        /// Initializes a new instance of the <see cref="ContactInfo" /> class.
        /// </summary>
        public ContactInfo() :
            this(string.Empty, string.Empty, string.Empty) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContactInfo" /> class.
        /// </summary>
        public ContactInfo(string id, string name, string phone) : base(id)
        {
            // The three foreign key ids and their navigation objects are left null; a contact may
            // belong to a delivery, dine-in or pickup record.
            Name = name;
            Phone = phone;
        }

        #endregion Life Cycle
    }
}
