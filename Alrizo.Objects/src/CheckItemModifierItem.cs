namespace Alrizo.Objects {
    using System.Collections.Generic;
    using System.ComponentModel;

    using Newtonsoft.Json;

    /// <summary>
    /// Defines an <see cref="CheckItemModifierGroup" /> Modifier on a <see cref="CheckItem" />.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CheckItemModifierItem : MetaDataModel<CheckItemModifierItem> {
        /// <summary>
        /// Gets or sets the item id.
        /// </summary>
        /// <value>The item id.</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("ItemId")]
        [Description("The reference to the item.")]
        public string ItemId { get; set; }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Name")]
        [Description("The name of this modifier.")]
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the nested modifier groups.
        /// </summary>
        /// <value>The nested modifier groups.</value>
        [JsonProperty]
        [DisplayName("NestedModifierGroups")]
        [Description("The list of modifier groups associated with this item.")]
        public List<CheckItemModifierGroup> NestedModifierGroups { get; set; }
        /// <summary>
        /// Gets or sets the quantity.
        /// </summary>
        /// <value>The quantity.</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Quantity")]
        [Description("The quantity selected of this item.")]
        public decimal Quantity { get; set; }
        /// <summary>Public Contructor</summary>
        public CheckItemModifierItem() : base("") {
            // Starts empty rather than null so AddNestedModifierGroup and GetNestedModifierGroup
            // can use the list at once; the JSON property is optional, so a payload without it
            // keeps this empty list.
            NestedModifierGroups = new List<CheckItemModifierGroup>();
        }
        /// <summary>Add the nested modifier.</summary>
        /// <param name="modifierGroupToAdd">The modifier group to add to nested.</param>
        public void AddNestedModifierGroup(CheckItemModifierGroup modifierGroupToAdd) {
            // A null group is ignored. A group whose Name matches an existing nested group is
            // merged into it one modifier at a time, and any other group is appended.
            CheckItemModifierGroup previousModifierGroup = null;
            if (modifierGroupToAdd != null) {
                previousModifierGroup = GetNestedModifierGroup(modifierGroupToAdd.Name);
                if (previousModifierGroup != null) {
                    // Merging goes through the existing group's AddModifier, so that method's
                    // rules for its own list apply to each incoming modifier.
                    foreach (CheckItemModifierItem itemToAdd in modifierGroupToAdd.Modifiers) {
                        previousModifierGroup.AddModifier(itemToAdd);
                    }
                } else {
                    this.NestedModifierGroups.Add(modifierGroupToAdd);
                }
            }
        }
        /// <summary>Gets modifier nested modifier group.</summary>
        /// <returns>The modifier.</returns>
        /// <param name="modifierGroup">The modifier group to match against.</param>
        public CheckItemModifierGroup GetNestedModifierGroup(string modifierGroup) {
            // The lookup builds a probe group that has only Name set and searches with IndexOf. It
            // only matches if CheckItemModifierGroup's equality compares by name; otherwise this
            // returns null.
            CheckItemModifierGroup compareModifierGroup = null;
            int matchedIndex = -1;
            CheckItemModifierGroup returnModifierGroup = null;
            compareModifierGroup = new CheckItemModifierGroup();
            compareModifierGroup.Name = modifierGroup;
            matchedIndex = NestedModifierGroups.IndexOf(compareModifierGroup);
            // IndexOf returns -1 when there is no match, so null is returned and the caller appends
            // the group.
            if (matchedIndex >= 0) {
                returnModifierGroup = NestedModifierGroups[matchedIndex];
            }
            return returnModifierGroup;
        }
    }
}
