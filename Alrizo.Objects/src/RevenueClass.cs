namespace Alrizo.Objects {
    using System.ComponentModel;

    using Newtonsoft.Json;

    /// <summary>
    /// Represents a single revenue class that can be applied to an item.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class RevenueClass : MetaDataModel<RevenueClass> {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:Alrizo.Objects.RevenueClass"/> is active.
        /// </summary>
        /// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Active")]
        [Description("Whether or not the revenue class is active.")]
        public bool Active { get; set; }
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        [JsonProperty]
        [DisplayName("Description")]
        [Description("The description of the revenue class.")]
        public string Description { get; set; }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Name")]
        [Description("The name of the revenue class.")]
        public string Name { get; set; }

        /// <summary>Default constructor</summary>
        public RevenueClass() : this(false, "", "", "") { }
        /// <summary>Parameterized constructor.</summary>
        /// <param name="active">Whether the revenue class is active or not.</param>
        /// <param name="id">Identifier.</param>
        /// <param name="name">Name.</param>
        public RevenueClass(bool active, string id, string name) : this(active, "", id, name) { }
        /// <summary>Protected parameterized constructor.</summary>
        /// <param name="active">Whether the revenue class is active or not.</param>
        /// <param name="description">Description.</param>
        /// <param name="id">Identifier.</param>
        /// <param name="name">Name.</param>
        protected RevenueClass(bool active, string description, string id, string name) : base(id) {
            // The id goes to the base class. The default is inactive with empty strings, and
            // Description is "" when the three-argument constructor is used.
            Active = active;
            Description = description;
            Name = name;
        }
    }
}
