namespace Alrizo.Objects
{
    using Newtonsoft.Json;
    using System;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// This object describes additional metadata that can be attributed to an object.
    /// </summary>
    [JsonObject(MemberSerialization = MemberSerialization.OptOut)]
    public class Metadata<T> : TableModel, IEquatable<Metadata<T>>
    {
        #region Properties

        /// <summary>
        /// Gets or sets the name of the object described in this metadata.
        /// </summary>
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Name")]
        [Description("The name of the object described in this metadata.")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the type of the object described in this metadata.
        /// </summary>
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Type")]
        [Description("The type of the object described in this metadata.")]
        public MetadataType Type { get; set; }

        /// <summary>
        /// Gets or sets the value of the object described in this metadata.
        /// </summary>
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Value")]
        [Description("The value of the object described in this metadata.")]
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier of the metadata's parent object.
        /// </summary>
        [JsonProperty]
        [DisplayName("Parent ID")]
        [Description("The unique identifier for the metadata's parent object.")]
        public string ParentId { get; set; }

        /// <summary>
        /// Gets or sets the parent object of this metadata.
        /// </summary>
        public virtual T Parent { get; set; }
        #endregion Properties

        #region Life cycle

        /// <summary>
        /// Initializes a new instance of the <see cref="Metadata{T}" /> class.
        /// </summary>
        public Metadata() : this(string.Empty, string.Empty, MetadataType.String, string.Empty)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Metadata{T}" /> class.
        /// </summary>
        public Metadata(string name) :
            this(string.Empty, name, MetadataType.String, string.Empty)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Metadata{T}" /> class.
        /// </summary>
        public Metadata(string id, string name, MetadataType type, string value) : base(id)
        {
            // Value is always kept as a string, and Type records how it should be read.
            Name = name;
            Type = type;
            Value = value;
        }
        #endregion Life cycle

        #region IEquatable Implementation

        /// <summary>
        /// Implements the IEquatable interface.
        /// </summary>
        public bool Equals(Metadata<T> other)
        {
            // Equality looks only at Name, so two entries with the same name but different values
            // or parents count as equal, and a set keeps only one of them. A null Name throws here
            // and in GetHashCode.
            return other != null && Name.Equals(other.Name);
        }

        /// <summary>
        /// Indicates whether this instance and a specified object are equal.
        /// </summary>
        /// <param name="obj">The object to compare to.</param>
        public override bool Equals(object obj)
        {
            // The "as" cast gives null for a different type, and Equals(null) then returns false.
            return obj != null && Equals(obj as Metadata<T>);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash uses Name so that it stays consistent with Equals. Changing Name while the
            // object is stored in a hashed set loses it.
            return Name.GetHashCode();
        }
        #endregion IEquatable Implementation
    }
}
