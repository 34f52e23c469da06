using System.Collections.Generic;

using Newtonsoft.Json;

namespace Alrizo.Objects
{
    /// <summary>
    /// Data Object that Defines a ItemPrices.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ItemPrices : DataModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ItemPrices"/> class.
        /// </summary>
        public ItemPrices() : this(0, "", "", new List<ItemPrice>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemPrices"/> class.
        /// </summary>
        /// <param name="id">Id of the ItemPrices object.</param>
        /// <param name="itemId">Id of the parent Item.</param>
        /// <param name="defaultPrice">Default price of the item.</param>
        public ItemPrices(string id, string itemId, int defaultPrice) : this(defaultPrice, id, itemId, new List<ItemPrice>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemPrices"/> class.
        /// </summary>
        /// <param name="defaultPrice">Default price of the item.</param>
        /// <param name="id">Id of the ItemPrices object.</param>
        /// <param name="itemId">Id of the parent Item.</param>
        /// <param name="prices">Overridden prices for specific schedules and employee levels.</param>
        protected ItemPrices(int defaultPrice, string id, string itemId, List<ItemPrice> prices) : base(id)
        {
            // ItemPrices derives from DataModel, not MetaDataModel, so it carries no user-defined
            // metadata. The defaults give a price of 0 and an empty override list.
            DefaultPrice = defaultPrice;
            ItemId = itemId;
            Prices = prices;
        }

        /// <summary>
        /// Gets or sets a value indicating the Default price of the item in USD cents.
        /// </summary>
        /// <value>Default price of the item.</value>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Default Price")]
        [System.ComponentModel.Description(@"The default price in US cents")]
        public int DefaultPrice { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the ID of the Item.
        /// </summary>
        /// <value>The Id of the parent Item.</value>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Item ID")]
        [System.ComponentModel.Description(@"The id of the parent")]
        public string ItemId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the overridden prices specific schedules and employee levels in the default currency.
        /// </summary>
        /// <value>Overridden prices for specific schedules and employee levels.</value>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Prices")]
        [System.ComponentModel.Description(@"The list of prices for this item")]
        public List<ItemPrice> Prices { get; set; }

        /// <summary>
        /// Adds the price.
        /// </summary>
        /// <param name="id">Id of the ItemPrice object.</param>
        /// <param name="name">The name of the price.</param>
        /// <param name="price">The price in cents.</param>
        /// <returns>The Item Price created.</returns>
        public ItemPrice AddPrice(string id, string name, int price)
        {
            // Reading Id here gives this object a Guid if it had none, so the new price's
            // ItemPricesId matches this object. Prices are appended with no check for a repeated
            // name.
            var itemPrice = new ItemPrice(id, Id, name, price);
            Prices.Add(itemPrice);

            return itemPrice;
        }
    }
}
