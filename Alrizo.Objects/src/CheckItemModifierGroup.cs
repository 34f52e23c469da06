using System;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
    /// <summary>
    /// An object model for outlining a modifier group added to a check item.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CheckItemModifierGroup : MetaDataModel<CheckItemModifierGroup>, IEquatable<CheckItemModifierGroup>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CheckItemModifierGroup"/> class.
        /// </summary>
        public CheckItemModifierGroup() : base("")
        {
        }

        /// <summary>
        /// Gets or sets the reference to the item modifier.
        /// </summary>
        /// <value>The item modifier identifier.</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("ItemModifierId")]
        [Description("The reference to the item modifier.")]
        public string ItemModifierId { get; set; }

		/// <summary>
		/// Gets or sets the name of the modifier group.
		/// </summary>
		/// <value>The name.</value>
		[JsonProperty(Required = Required.Always)]
		[DisplayName("Name")]
		[Description("The name of the modifier group.")]
		public string Name { get; set; }

        /// <summary>
        /// Gets or sets the list of modifiers added for this group.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Modifiers")]
        [Description("The list of modifiers for this group.")]
        public List<CheckItemModifierItem> Modifiers { get; set; } = new List<CheckItemModifierItem>();

        /// <summary>
        /// Add modifier to this modifier group.
        /// </summary>
        /// <param name="item">modifier to add.</param>
        public void AddModifier(CheckItemModifierItem item)
        {
            // Appends without checking for duplicates or null.
            Modifiers.Add(item);
        }

        /// <inheritdoc />
        public bool Equals(CheckItemModifierGroup other)
        {
            // Equality is an ordinal, case-sensitive comparison on Name; a null Name on this
            // instance throws.
            return other != null && Name.Equals(other.Name);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // Objects of any other type become null through the cast and so compare as unequal.
            return obj != null && this.Equals(obj as CheckItemModifierGroup);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Hashes on Name to stay consistent with Equals; changing Name while the group sits in
            // a hashed set breaks lookups.
            return Name.GetHashCode();
        }
    }
}
