namespace Alrizo.Objects {
    using System.ComponentModel;

    using Newtonsoft.Json;

	/// <summary>
	/// Represents a single Job that can be applied to an employee.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
    public class Job : MetaDataModel<Job> {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:Alrizo.Objects.Job"/> is active.
        /// </summary>
        /// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Active")]
        [Description("Whether or not the Job is active.")]
        public bool Active { get; set; }
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        [JsonProperty]
        [DisplayName("Description")]
        [Description("The description of the Job.")]
        public string Description { get; set; }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Name")]
        [Description("The name of the Job.")]
        public string Name { get; set; }
        /// <summary>Default constructor</summary>
        public Job() : this(false, "", "", "") { }
        /// <summary>Parameterized constructor.</summary>
        /// <param name="active">Whether the Job is active or not.</param>
        /// <param name="id">Identifier.</param>
        /// <param name="name">Name.</param>
        public Job(bool active, string id, string name) : this(active, "", id, name) { }
        /// <summary>Protected parameterized constructor.</summary>
        /// <param name="active">Whether the Job is active or not.</param>
        /// <param name="description">Description.</param>
        /// <param name="id">Identifier.</param>
        /// <param name="name">Name.</param>
        protected Job(bool active, string description, string id, string name) : base(id) {
            // The id goes to the base class. Jobs start inactive unless a constructor argument
            // says otherwise, and Description defaults to "".
            Active = active;
            Description = description;
            Name = name;
        }
    }
}
