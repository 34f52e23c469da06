using Newtonsoft.Json;

namespace Alrizo.Objects
{
    /// <summary>
    /// Menu item.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class MenuItem : MetaDataModel<MenuItem>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MenuItem"/> class.
        /// </summary>
        public MenuItem() : base("")
        {
        }

        /// <summary>
        /// Gets or sets the item name.
        /// </summary>
        /// <value>The name to display for this item.</value>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Name")]
        [System.ComponentModel.Description(@"The name to display for this item.")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the ID of the POS Department items and should display items.
        /// </summary>
        /// <value>The id to identify this item at the POS.</value>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"ItemId")]
        [System.ComponentModel.Description(@"The id to identify this item at the POS.")]
        public string ItemId { get; set; }
    }
}
