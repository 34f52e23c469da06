namespace Alrizo.Objects {
    using System.ComponentModel;

    using Newtonsoft.Json;

    /// <summary>
    /// Represents a single media type that can be applied to a sale.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class MediaType : MetaDataModel<MediaType> {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:Alrizo.Objects.MediaType"/> is active.
        /// </summary>
        /// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Active")]
        [Description("Whether or not the media type is active.")]
        public bool Active { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the media type allow refund.
        /// </summary>
        /// <value><c>true</c> if allow refund; otherwise, <c>false</c>.</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Allow Refund")]
        [Description("Whether or not the media type is allowed to be refunded.")]
        public bool AllowRefund { get; set; }
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        [JsonProperty]
        [DisplayName("Description")]
        [Description("The description of the media type.")]
        public string Description { get; set; }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Name")]
        [Description("The name of the media type.")]
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the type of the tender.
        /// </summary>
        /// <value>The type of the tender.</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Tender Type")]
        [Description("The tender type for this media.")]
        public SalePaymentTenderType TenderType { get; set; }
        /// <summary>Default constructor</summary>
        public MediaType() : this(false,false,"","",SalePaymentTenderType.Cash) { }
        /// <summary>Parameterized constructor.</summary>
        /// <param name="active">Whether the MediaType is active or not.</param>
        /// <param name="allowRefund">Whether the MediaType allows refund or not.</param>
        /// <param name="id">Identifier.</param>
        /// <param name="name">Name.</param>
        /// <param name="tenderType">Tender type.</param>
        public MediaType(bool active, bool allowRefund, string id, string name, SalePaymentTenderType tenderType) : this(active, allowRefund, "", id, name, tenderType) { }
        /// <summary>Protected parameterized constructor.</summary>
        /// <param name="active">Whether the MediaType is active or not.</param>
        /// <param name="allowRefund">Whether the MediaType allows refund or not.</param>
        /// <param name="description">Description.</param>
        /// <param name="id">Identifier.</param>
        /// <param name="name">Name.</param>
        /// <param name="tenderType">Tender type.</param>
        protected MediaType(bool active, bool allowRefund, string description, string id, string name, SalePaymentTenderType tenderType) : base(id) {
            // The parameterless constructor gives an inactive, non-refundable media type with Cash
            // tender. Active, AllowRefund, Name and TenderType must all be present when
            // deserializing.
            Active = active;
            AllowRefund = allowRefund;
            Description = description;
            Name = name;
            TenderType = tenderType;
        }
    }
}
