namespace Alrizo.Objects
{
    using System.ComponentModel;

    using Newtonsoft.Json;

    /// <summary>
    /// This object defines an item on a check to be reordered.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CheckReorderItem : MetaDataModel<CheckReorderItem>
    {
        /// <summary>
        /// Gets or sets the unique ID of the item on the check to reorder.
        /// </summary>
        /// <value>The check item id.</value>
        [JsonProperty]
        [DisplayName("Check Item ID")]
        [Description("The ID of the parent item on the check to be reordered.")]
        public string CheckItemId { get; set; }
        /// <summary>
        /// Gets or sets an amount to reorder the item by.
        /// </summary>
        /// <value>The reorder quantity.</value>
        [JsonProperty]
        [DisplayName("Reorder Quantity")]
        [Description("The quantity of the item to reorder.")]
        public int ReorderQuantity { get; set; }
    }
}
