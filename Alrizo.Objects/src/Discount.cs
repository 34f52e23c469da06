namespace Alrizo.Objects {
    using System.ComponentModel;

    using Newtonsoft.Json;

    /// <summary>
    /// Represents a single discount that can be applied to an item or check.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Discount : MetaDataModel<Discount> {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:Alrizo.Objects.Discount"/> is active.
        /// </summary>
        /// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Active")]
        [Description("Whether or not the discount is active.")]
        public bool Active { get; set; }
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        [JsonProperty]
        [DisplayName("Description")]
        [Description("The description of the discount.")]
        public string Description { get; set; }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Name")]
        [Description("The name of the discount.")]
        public string Name { get; set; }
        /// <summary>Default constructor</summary>
        public Discount() : this(false, "", "", "") { }
        /// <summary>Parameterized constructor.</summary>
        /// <param name="active">Whether the discount is active or not.</param>
        /// <param name="id">Identifier.</param>
        /// <param name="name">Name.</param>
        public Discount(bool active, string id, string name) : this(active, "", id, name) { }
        /// <summary>Protected parameterized constructor.</summary>
        /// <param name="active">Whether the discount is active or not.</param>
        /// <param name="description">Description.</param>
        /// <param name="id">Identifier.</param>
        /// <param name="name">Name.</param>
        protected Discount(bool active, string description, string id, string name) : base(id) {
            // The id goes to the base class. The parameterless constructor produces an inactive
            // discount with empty id, name and description.
            Active = active;
            Description = description;
            Name = name;
        }
    }
}
