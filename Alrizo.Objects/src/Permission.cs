/*
 * Models a named yes/no permission that Json.NET serializes opt-in, requiring both Name and Value;
 * equality and hashing use only Name.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
    [JsonObject(MemberSerialization.OptIn)]
    public class Permission : DataModel, IEquatable<Permission>
    {
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Name")]
        [Description("The name of the permission.")]
        public string Name { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Value")]
        [Description("Is the permission allowed.")]
        public bool Value { get; set; }

        /// <summary>
        /// Defaults to an empty name and a denied value.
        /// </summary>
        public Permission() : this("", false) { }

        public Permission(string name) : this(name, false) { }

        public Permission(string name, bool value) : base("")
        {
            Name = name;
            Value = value;
        }

        public bool Equals(Permission other)
        {
            // Value is ignored, so ("Edit", true) equals ("Edit", false); the name comparison is
            // ordinal and case-sensitive.
            return other != null && Name.Equals(other.Name);
        }

        public override bool Equals(object obj)
        {
            return obj != null && Equals(obj as Permission);
        }

        public override int GetHashCode()
        {
            // Hashes Name alone to stay consistent with Equals.
            return Name.GetHashCode();
        }
    }
}
