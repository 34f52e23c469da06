using Newtonsoft.Json;

namespace Alrizo.Objects
{
    /// <summary>
    /// Data object defining a modifier on an Item. Items can have modifiers on them.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ItemModifier : MetaDataModel<ItemModifier>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ItemModifier"/> class.
        /// </summary>
        public ItemModifier() : this("", "", "", false, 0, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemModifier"/> class.
        /// </summary>
        /// <param name="id">Id of the ItemModifier.</param>
        /// <param name="itemModifierGroupId">The Id of the group to which this item modifier belongs.</param>
        /// <param name="itemId">The Id of the Item to be considered as the modifier.</param>
        public ItemModifier(string id, string itemModifierGroupId, string itemId)
            : this(id, itemModifierGroupId, itemId, false, 0, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemModifier"/> class.
        /// </summary>
        /// <param name="id">Id of the ItemModifier.</param>
        /// <param name="itemModifierGroupId">The Id of the group to which this item modifier belongs.</param>
        /// <param name="itemId">The Id of the Item to be considered as the modifier.</param>
        /// <param name="isDefault">Is this the default selection.</param>
        /// <param name="sortIndex">For sorting order in the POS.</param>
        /// <param name="addPrepTimeToParent">Add the prep time to the parents.</param>
        protected ItemModifier(string id, string itemModifierGroupId, string itemId, bool isDefault, int sortIndex, bool addPrepTimeToParent) : base(id)
        {
            // The short constructors leave Default false, SortIndex 0 and AddPrepTimeToParent
            // false. Modifiers created without an explicit sort index therefore all share index 0.
            ItemModifierGroupId = itemModifierGroupId;
            ItemId = itemId;
            // The isDefault parameter is stored in the property named Default, which is the name
            // used in the JSON.
            Default = isDefault;
            SortIndex = sortIndex;
            AddPrepTimeToParent = addPrepTimeToParent;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [add prep time to parent].
        /// </summary>
        /// <value><c>true</c> if [add prep time to parent]; otherwise, <c>false</c>.</value>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Add Prep Time To Parent")]
        [System.ComponentModel.Description(@"Should we add the prep time to the parents prep time")]
        public bool AddPrepTimeToParent { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this item is by default included in the parent item.
        /// </summary>
        /// <value><c>true</c> if [is default]; otherwise, <c>false</c>.</value>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Default")]
        [System.ComponentModel.Description(@"Is the item selected by default")]
        public bool Default { get; set; }

        /// <summary>
        /// Gets or sets a value the modifier item.
        /// </summary>
        /// <value>The modifier item.</value>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Item")]
        [System.ComponentModel.Description(@"The item that represents the modifier")]
        public string ItemId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the modifier group.
        /// </summary>
        /// <value>The modifier group.</value>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Item Modifier Group ID")]
        [System.ComponentModel.Description(@"The id of the parent")]
        public string ItemModifierGroupId { get; set; }

        /// <summary>
        /// Gets or sets the sorting index.
        /// </summary>
        /// <value>The sorting index.</value>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Sort Index")]
        [System.ComponentModel.Description(@"The sort order to display the modifier in")]
        public int SortIndex { get; set; }
    }
}
