using Newtonsoft.Json;

namespace Alrizo.Objects
{
    /// <summary>
    /// Data Object that Defines a ItemPrice.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ItemPrice : MetaDataModel<ItemPrice>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ItemPrice"/> class.
        /// </summary>
        public ItemPrice() : this("", "", "", 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemPrice"/> class.
        /// </summary>
        /// <param name="id">Id of the ItemPrice object.</param>
        /// <param name="itemPricesId">Id of the parent ItemPrices object.</param>
        /// <param name="name">Name of the Item Price.</param>
        /// <param name="price">Value of the item in USD cents.</param>
        public ItemPrice(string id, string itemPricesId, string name, int price) : base(id)
        {
            // Price is an int in US cents, so 1299 means $12.99. The parameterless constructor
            // leaves ItemPricesId and Name empty.
            ItemPricesId = itemPricesId;
            Name = name;
            Price = price;
        }

        /// <summary>
        /// Gets or sets a value indicating the ID item price.
        /// </summary>
        /// <value>The ID of the parent.</value>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Item Prices ID")]
        [System.ComponentModel.Description(@"The id of the parent")]
        public string ItemPricesId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the Name of the Price object.
        /// </summary>
        /// <value>The name of the Item Price object.</value>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Name")]
        [System.ComponentModel.Description(@"The name of the item price")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the Price of the Item in USD cents.
        /// </summary>
        /// <value>The price.</value>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Price")]
        [System.ComponentModel.Description(@"The price of the item for that schedule and level in US cents")]
        public int Price { get; set; }
    }
}
