namespace Alrizo.Objects
{
    using Newtonsoft.Json;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Represents a complete address.
    /// </summary>
    [JsonObject(MemberSerialization = MemberSerialization.OptOut)]
    public class Address : TableModel
    {
        #region Properties

        /// <summary>
        /// Gets or sets the city for this address.
        /// </summary>
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("City")]
        [Description("The city for this address.")]
        public string City { get; set; }

        /// <summary>
        /// Gets or sets the country as a 2 letter abbreviation (its ISO 3166-1 alpha-2 code).
        /// </summary>
        [JsonProperty]
        [DisplayName("Country")]
        [Description("The country as a 2 letter abbreviation (its ISO 3166-1 alpha-2 code).")]
        public string Country { get; set; }

        /// <summary>
        /// Gets or sets the closest major intersection.
        /// </summary>
        [JsonProperty]
        [DisplayName("Cross Street")]
        [Description("The closest major intersection.")]
        public string CrossStreet { get; set; }

        /// <summary>
        /// Gets or sets the geolocated latitude of the address.
        /// </summary>
        [JsonProperty]
        [DisplayName("Latitude")]
        [Description("The geolocated latitude of the address.")]
        public double? Latitude { get; set; }

        /// <summary>
        /// Gets or sets the first address line.
        /// </summary>
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Line 1")]
        [Description("The first address line.")]
        public string Line1 { get; set; }

        /// <summary>
        /// Gets or sets the second address line.
        /// </summary>
        [JsonProperty]
        [DisplayName("Line 2")]
        [Description("The second address line.")]
        public string Line2 { get; set; }

        /// <summary>
        /// Gets or sets the geolocated longitude of the address.
        /// </summary>
        [JsonProperty]
        [DisplayName("Longitude")]
        [Description("The geolocated longitude of the address.")]
        public double? Longitude { get; set; }

        /// <summary>
        /// Gets or sets the state as a 2 letter abbreviation.
        /// </summary>
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("State")]
        [Description("The state as a 2 letter abbreviation.")]
        public string State { get; set; }

        /// <summary>
        /// Gets or sets the postal code for the address.
        /// </summary>
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Postal Code")]
        [Description("The postal code for the address.")]
        public string PostalCode { get; set; }

        /// <summary>
        /// Gets or sets any special instructions required for this address.
        /// </summary>
        [JsonProperty]
        [DisplayName("Instructions")]
        [Description("Any special instructions required for this address.")]
        public string Instructions { get; set; }

        /// <summary>
        /// Gets or sets the record that the address references to.
        /// </summary>
        [JsonProperty]
        [DisplayName("Delivery Info ID")]
        [Description("The unique id for the Delivery Info.")]
        public string DeliveryInfoId { get; set; }

        /// <summary>
        /// Gets or sets the delivery info associated to this address.
        /// </summary>
        public virtual OrderDeliveryInfo DeliveryInfo { get; set; }
        #endregion Properties

        #region Life cycle

        /// <summary>
        /// Initializes a new instance of the <see cref="Address" /> class.
        /// </summary>
        public Address() : this(
            string.Empty, string.Empty, string.Empty, string.Empty, 0.0, string.Empty, string.Empty, 0.0, string.Empty, string.Empty)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Address" /> class.
        /// </summary>
        public Address(string id, string line1, string city, string state, string postalCode) : this(
            city, string.Empty, string.Empty, id, 0.0, line1, string.Empty, 0.0, state, postalCode)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Address" /> class.
        /// </summary>
        protected Address(
            string city,
            string country,
            string crossStreet,
            string id,
            double latitude,
            string line1,
            string line2,
            double longitude,
            string state,
            string postalCode) : base(id)
        {
            // Only the id goes to the base; Instructions and DeliveryInfoId keep their null
            // default because this constructor does not set them.
            City = city;
            Country = country;
            CrossStreet = crossStreet;
            // Latitude and Longitude are nullable, but the constructors always store 0.0 from a
            // double, so a new address carries 0,0 rather than null until it is changed.
            Latitude = latitude;
            Line1 = line1;
            Line2 = line2;
            Longitude = longitude;
            State = state;
            PostalCode = postalCode;
        }
        #endregion Life cycle
    }
}
