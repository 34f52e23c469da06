using System.Collections.Generic;

using Newtonsoft.Json;

namespace Alrizo.Objects
{
    /// <summary>
    /// Data object defining a group of modifiers on an item.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ItemModifierGroup : MetaDataModel<ItemModifierGroup>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ItemModifierGroup"/> class.
        /// </summary>
        public ItemModifierGroup() : this("", "", "", 0, 0, false, new List<ItemModifier>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemModifierGroup"/> class.
        /// </summary>
        /// <param name="modifiers">The list of ItemModifiers.</param>
        /// <param name="name">The name to show for the Group.</param>
        public ItemModifierGroup(List<ItemModifier> modifiers, string name) : this("", "", name, 0, 0, false, modifiers)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemModifierGroup"/> class.
        /// </summary>
        /// <param name="id">The unique Id of this Modifier Group.</param>
        /// <param name="itemId">The Id of the parent item.</param>
        /// <param name="name">The name to show for the Group.</param>
        public ItemModifierGroup(string id, string itemId, string name) : this(id, itemId, name, 0, 0, false, new List<ItemModifier>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemModifierGroup"/> class.
        /// </summary>
        /// <param name="id">The unique Id of this Modifier Group.</param>
        /// <param name="itemId">The Id of the parent item.</param>
        /// <param name="name">The name to show for the Group.</param>
        /// <param name="minSelect">The minimum number of modifiers that must be selected in the Group. Default is 0.</param>
        /// <param name="maxSelect">The maximum number of groups that can be selected (if less than min, then the values means unlimited selections).</param>
        /// <param name="autoContinueOnMax">Should we automatically continue once the max selections are reached in the POS.</param>
        /// <param name="modifiers">Item modifiers.</param>
        protected ItemModifierGroup(
            string id,
            string itemId,
            string name,
            int minSelect,
            int maxSelect,
            bool autoContinueOnMax,
            List<ItemModifier> modifiers
        )
            : base(id)
        {
            // MinSelect and MaxSelect both default to 0. By the parameter notes, a MaxSelect below
            // MinSelect means unlimited selections, so min 2 with max 0 means at least two and no
            // upper limit.
            ItemId = itemId;
            Name = name;
            MinSelect = minSelect;
            MaxSelect = maxSelect;
            AutoContinueOnMax = autoContinueOnMax;
            // The list passed in is stored as is, not copied. The group and the caller share it,
            // and modifiers already in it keep whatever group id they were built with.
            Modifiers = modifiers;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the POS should auto continue once the max selects are made.
        /// </summary>
        /// <value><c>true</c> if [automatic continue on maximum]; otherwise, <c>false</c>.</value>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Auto Continue On Max")]
        [System.ComponentModel.Description(@"Do we auto continue when the user selects the max")]
        public bool AutoContinueOnMax { get; set; }

        /// <summary>
        /// Gets or sets a value containing the Id of the Item to which this group belogs.
        /// </summary>
        /// <value>The Id of the parent item.</value>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Item ID")]
        [System.ComponentModel.Description(@"The item id of the parent")]
        public string ItemId { get; set; }

        /// <summary>
        /// Gets or sets a value containing the maximum number of items that can be selected from this group.
        /// </summary>
        /// <value>The maximum number of groups that can be selected (if less than min, then the values means unlimited selections).</value>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Max Select")]
        [System.ComponentModel.Description(@"The maximum a user must select of the modifiers")]
        public int MaxSelect { get; set; }

        /// <summary>
        /// Gets or sets a value containing the minimum number of Modifier Items in the group that must be selected.
        /// </summary>
        /// <value>The minimum number of modifiers that must be selected in the Group. Default is 0.</value>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Min Select")]
        [System.ComponentModel.Description(@"The minimum a user must select of the modifiers")]
        public int MinSelect { get; set; }

        /// <summary>
        /// Gets or sets a value containing all of the Item Modifiers in this group. An Item Modifier is an Item.
        /// </summary>
        /// <value>The list of ItemModifiers.</value>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Modifiers")]
        [System.ComponentModel.Description(@"The items to select from for this group")]
        public List<ItemModifier> Modifiers { get; set; }

        /// <summary>
        /// Gets or sets a value containing the Name to show for the Group of Modifiers.
        /// </summary>
        /// <value>The name to show for the Group.</value>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Name")]
        [System.ComponentModel.Description(@"The name of the modifier group")]
        public string Name { get; set; }

        /// <summary>
        /// Adds the modifier.
        /// </summary>
        /// <param name="id">Id of the Item Modifier.</param>
        /// <param name="itemId">Id of the Item to be used as the modifier.</param>
        /// <returns>An ItemModifier object.</returns>
        public ItemModifier AddModifier(string id, string itemId)
        {
            // Reading Id here gives the group a Guid if it had none. The new modifier's
            // ItemModifierGroupId then matches the id the group serializes with, although later
            // changes to the group's Id are not carried over.
            var itemModifier = new ItemModifier(id, Id, itemId);

            Modifiers.Add(itemModifier);

            return itemModifier;
        }
    }
}
