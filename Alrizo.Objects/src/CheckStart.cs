namespace Alrizo.Objects {
    using System.ComponentModel;

    using Newtonsoft.Json;

    /// <summary>
    /// Represents a check start.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CheckStart : MetaDataModel<CheckStart> {
        /// <summary>
        /// Gets or sets the custom name.
        /// </summary>
        /// <value>The custom name.</value>
        [JsonProperty]
        [DisplayName("Custom Name")]
        [Description("A unique identifier for the object.")]
        public string CustomName { get;  set; }
        /// <summary>
        /// Gets or sets the employee id.
        /// </summary>
        /// <value>The employee id.</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Employee Id")]
        [Description("The employee id responsible for starting this check.")]
        public string EmployeeId { get; set; }
        /// <summary>
        /// Gets or sets the guest count.
        /// </summary>
        /// <value>The guest count.</value>
        [JsonProperty]
        [DisplayName("Guest Count")]
        [Description("The number of guests when starting this check.")]
        public int GuestCount { get; set; }
        /// <summary>
        /// Gets or sets the section id.
        /// </summary>
        /// <value>The section id.</value>
        [JsonProperty]
        [DisplayName("Section Id")]
        [Description("The section associated with starting this check.")]
        public string SectionId { get; set; }
        /// <summary>
        /// Gets or sets the table id.
        /// </summary>
        /// <value>The table id.</value>
        [JsonProperty]
        [DisplayName("Table Id")]
        [Description("The table associated with starting this check.")]
        public string TableId { get; set; }
        /// <summary>Constructor that creates a new CheckStart.</summary>
        public CheckStart() : base("") { }
    }
}
