using System.Collections.Generic;

using Newtonsoft.Json;

namespace Alrizo.Objects
{
    /// <summary>
    /// Data Object defining an item to be sold.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Item : MetaDataModel<Item>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Item"/> class.
        /// </summary>
        public Item() : this("", "", "", "", "", "", false, false, false, 0, false, 0, new List<ItemModifierGroup>(), new ItemPrices(), new List<string>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Item"/> class.
        /// </summary>
        /// <param name="id"><see href="DataModel">Id of the item</see></param>
        /// <param name="name">Name of the item.</param>
        /// <param name="department">The department the item belongs to.</param>
        /// <param name="isModifier">Is this a modifier.</param>
        public Item(string id, string name, string department, bool isModifier)
            : this(id, name, "", department, "", "", false, isModifier, false, 0, false, 0, new List<ItemModifierGroup>(), new ItemPrices(), new List<string>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Item"/> class.
        /// </summary>
        /// <param name="id"><see href="DataModel">Id of the item</see></param>
        /// <param name="name">Name of the item.</param>
        /// <param name="description">A more detailed description of the item.</param>
        /// <param name="departmentId">The department id the item belongs to.</param>
        /// <param name="upc">Unique Product Code (UPC).</param>
        /// <param name="receiptDescription">Description to be shown in the receipt.</param>
        /// <param name="isAvailableOnline">Is the item available for online ordering.</param>
        /// <param name="isModifier">Is this a modifier.</param>
        /// <param name="askForPrice">Should the user be prompted for a price when ordering this item?.</param>
        /// <param name="cost">The cost of the item in to 4 decimals.</param>
        /// <param name="askForWeight">Should the user be prompted for the weight.</param>
        /// <param name="prepTime">Time required to prepare for the tiem (in seconds).</param>
        /// <param name="modifierGroups">The modifier groups associated with this item.</param>
        /// <param name="prices">The prices associated with this item ranging from Default to Custom price levels.</param>
        /// <param name="taxes">Id list for the taxes on this item.</param>
        protected Item(
            string id,
            string name,
            string description,
            string departmentId,
            string upc,
            string receiptDescription,
            bool isAvailableOnline,
            bool isModifier,
            bool askForPrice,
            int cost,
            bool askForWeight,
            int prepTime,
            List<ItemModifierGroup> modifierGroups,
            ItemPrices prices,
            List<string> taxes
        )
            : base(id)
        {
            // Constructed instances get an empty modifier group list, an empty tax list and a
            // fresh ItemPrices. The ItemPrices' ItemId is empty and is not linked to this item's
            // Id here.
            Name = name;
            Description = description;
            DepartmentId = departmentId;
            UPC = upc;
            ReceiptDescription = receiptDescription;
            IsAvailableOnline = isAvailableOnline;
            IsModifier = isModifier;
            AskForPrice = askForPrice;
            // Cost uses a different scale from prices. Cost is in ten-thousandths of a dollar, so
            // $2.50 is 25000, while ItemPrice and DefaultPrice are in cents, so $2.50 is 250. As
            // an int, the largest cost that fits is about $214,748.
            Cost = cost;
            AskForWeight = askForWeight;
            // PrepTime is in seconds, so 90 means one and a half minutes.
            PrepTime = prepTime;
            ModifierGroups = modifierGroups;
            Prices = prices;
            Taxes = taxes;
        }

        /// <summary>
        /// Gets or sets a value indicating whether users are prompted to enter the price of the item.
        /// </summary>
        /// <value><c>true</c> if [ask for price]; otherwise, <c>false</c>.</value>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Ask For Price")]
        [System.ComponentModel.Description(@"Do we ask the user for the price of this item")]
        public bool AskForPrice { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether users are prompted to enter the weight of the item.
        /// </summary>
        /// <value><c>true</c> if [ask for weight]; otherwise, <c>false</c>.</value>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Ask For Weight")]
        [System.ComponentModel.Description(@"Do we ask for the weight of this item to calculate price")]
        public bool AskForWeight { get; set; }

        /// <summary>
        /// Gets or sets the item Cost in 1000's of a cent (i.e. $1.00 is 10000).
        /// </summary>
        /// <value>Cost in 1000's of a cent (i.e. $1.00 is 10000).</value>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Cost")]
        [System.ComponentModel.Description(@"The cost of the item in to 4 decimals")]
        public int Cost { get; set; }

        /// <summary>
        /// Gets or sets the department id.
        /// </summary>
        /// <value>The department id.</value>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Department ID")]
        [System.ComponentModel.Description(@"The department this item belongs to")]
        public string DepartmentId { get; set; }

        /// <summary>
        /// Gets or sets the item Description.
        /// </summary>
        /// <value>Detailed information about the item.</value>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Description")]
        [System.ComponentModel.Description(@"Description of the item")]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the [inherits item tax].
        /// Used when the Item is a modifier.
        /// </summary>
        /// <value><c>true</c> if [inherits item tax]; otherwise, <c>false</c>.</value>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Inherits Item Tax")]
        [System.ComponentModel.Description(@"Whether or not the item inherits its parent item's tax when it is a modifier.")]
        public bool InheritsItemTax { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the item is available online.
        /// </summary>
        /// <value><c>true</c> if this instance is available online; otherwise, <c>false</c>.</value>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Is Available Online")]
        [System.ComponentModel.Description(@"Is the item available for online ordering?")]
        public bool IsAvailableOnline { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is a modifier.
        /// </summary>
        /// <value><c>true</c> if this instance is modifier; otherwise, <c>false</c>.</value>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Is Modifier")]
        [System.ComponentModel.Description(@"Is this item a modifier")]
        public bool IsModifier { get; set; }

        /// <summary>
        /// Gets or sets a value indicating all the item modifier groups. Applies to all items, but, most specifically to Services (e.g. car wash that requires selection of a package).
        /// </summary>
        /// <value>All the item modifier groups.</value>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Modifiers")]
        [System.ComponentModel.Description(@"The modifiers for this item")]
        public List<ItemModifierGroup> ModifierGroups { get; set; }

        /// <summary>
        /// Gets or sets the name of the item.
        /// </summary>
        /// <value>The name of the item.</value>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Name")]
        [System.ComponentModel.Description(@"Name of the item")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the time in seconds required to prepare this item.
        /// </summary>
        /// <value>Time required to prepare for the tiem (in seconds).</value>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Prep Time")]
        [System.ComponentModel.Description(@"The time in seconds an item takes to prepare")]
        public int PrepTime { get; set; }

        /// <summary>
        /// Gets or sets the item prices associated with price levels.
        /// </summary>
        /// <value>The item prices associated with price levels.</value>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Prices")]
        [System.ComponentModel.Description(@"The prices for this item")]
        public ItemPrices Prices { get; set; }

        /// <summary>
        /// Gets or sets the receipt description.
        /// </summary>
        /// <value>Description to be shown in the receipt.</value>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Receipt Description")]
        [System.ComponentModel.Description(@"The description that will be displayed on a receipt")]
        public string ReceiptDescription { get; set; }

        /// <summary>
        /// Gets or sets a value indicating a list of Taxes. Items can have 0, 1 or more taxes.
        /// </summary>
        /// <value>A list of tax names.</value>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Taxes")]
        [System.ComponentModel.Description(@"The tax ids for the taxes associated with this item")]
        public List<string> Taxes { get; set; }

        /// <summary>
        /// Gets or sets the UPC.
        /// </summary>
        /// <value>Unique Product Code (UPC).</value>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"UPC")]
        [System.ComponentModel.Description(@"The upc of the item")]
        public string UPC { get; set; }

        /// <summary>
        /// Adds the name of the tax.
        /// </summary>
        /// <param name="name">Id of the tax to apply to the item.</param>
        public void AddTax(string name)
        {
            // Tax ids are deduplicated with case-sensitive string comparison. Adding an id that is
            // already present has no effect.
            if (!Taxes.Contains(name))
            {
                Taxes.Add(name);
            }
        }
    }
}
