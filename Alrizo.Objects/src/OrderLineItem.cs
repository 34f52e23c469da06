namespace Alrizo.Objects
{
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// The line item of an order
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class OrderLineItem : TableModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrderLineItem" /> class.
        /// </summary>
        public OrderLineItem() 
            : this("", "", "", new List<OrderLineItem>(), "", "", 0, 0, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderLineItem" /> class.
        /// </summary>
        public OrderLineItem(string id, string posId)
            : this("", id, "", new List<OrderLineItem>(), "", posId, 0, 0, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderLineItem" /> class.
        /// </summary>
        protected OrderLineItem(string description, string id, string instructions, List<OrderLineItem> lineModifiers, string name, string posId, int price, int quantity, int total)
            : base(id)
        {
            // Everything except Id is set here, so a subclass constructor can pass all values at
            // once; OrderLineGroupId and ParentItemId are left null.
            this.Description = description;
            this.Instructions = instructions;
            // The list is stored as given, not copied, so a caller that keeps the list reference
            // shares it with this item.
            this.LineModifiers = lineModifiers;
            this.Name = name;
            this.PosId = posId;
            this.Price = price;
            this.Quantity = quantity;
            this.Total = total;
        }

        /// <summary>
        /// Gets or sets the item's description.
        /// </summary>
        /// <value>The description</value>
        [JsonProperty]
        [DisplayName("Description")]
        [Description("A description of the line item")]
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the item's special instructions.
        /// </summary>
        /// <value>The instructions</value>
        [JsonProperty]
        [DisplayName("Instructions")]
        [Description("Free form text special instructions added by the diner")]
        public string Instructions
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the modifiers.
        /// </summary>
        [JsonProperty]
        [DisplayName("Line Modifiers")]
        [Description("The modifiers for this item")]
        public List<OrderLineItem> LineModifiers
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the item's name.
        /// </summary>
        /// <value>The name</value>
        [JsonProperty]
        [DisplayName("Name")]
        [Description("The line item's name")]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the order line group id
        /// </summary>
        /// <value>The order line group id</value>
        [JsonProperty]
        [DisplayName("Order Line Group ID")]
        [Description("The unique id of the item's line group")]
        public string OrderLineGroupId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the order line group.
        /// </summary>
        /// <value>The order line group.</value>
        public virtual OrderLineGroup LineGroup
        {
            // Not marked JsonProperty, so with opt-in serialization this navigation is never
            // written to or read from JSON; only OrderLineGroupId travels.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the order Parent Item id
        /// </summary>
        /// <value>The Parent Item id</value>
        [JsonProperty]
        [DisplayName("Parent Item Id")]
        [Description("The unique id of the item's parent")]
        public string ParentItemId
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the parent item
        /// </summary>
        /// <value>The parent item</value>
        public virtual OrderLineItem ParentItem
        {
            // Not serialized, which also keeps a parent and child that point at each other from
            // looping during serialization; ParentItemId carries the link in JSON.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the item's POS ID.
        /// </summary>
        /// <value>the POS Id</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("POS ID")]
        [Description("The unique identifier that identifies the item on its source point of sale.")]
        public string PosId
        {
            // Required.Always makes deserialization throw when posId is missing or null, so the
            // default constructor's empty string only satisfies this on output.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the line item's price.
        /// </summary>
        [JsonProperty]
        [DisplayName("Price")]
        [Description("The item's price")]
        public int Price
        {
            // Integer amount with no unit stated in this class; other order objects here describe
            // their amounts as US cents.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the line item's quantity.
        /// </summary>
        [JsonProperty]
        [DisplayName("Quantity")]
        [Description("The quantity ordered of this item")]
        public int Quantity
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the line item's total.
        /// </summary>
        [JsonProperty]
        [DisplayName("Total")]
        [Description("The total cost of this item and its options")]
        public int Total
        {
            // Total is stored as given and is never computed from Price, Quantity or the
            // modifiers, so keeping them consistent is up to the caller.
            get;
            set;
        }

        /// <summary>
        /// adds a new modifier
        /// </summary>
        /// <param name="modifier">the modifier</param>
        public void AddModifier(OrderLineItem modifier)
        {
            // LineModifiers can be set to null through the setter or by JSON, so the list is
            // created lazily rather than assumed.
            if (null == this.LineModifiers)
            {
                this.LineModifiers = new List<OrderLineItem>();
            }

            // Duplicates and null modifiers are appended without checks.
            this.LineModifiers.Add(modifier);
        }

        /// <summary>
        /// adds a new modifier
        /// </summary>
        /// <param name="id">the modifier's id</param>
        /// <param name="posId">the modifier's POS id</param>
        /// <returns>the new modifier</returns>
        public OrderLineItem AddModifier(string id, string posId)
        {
            // The new modifier gets only Id and PosId; name, price and quantity stay at their
            // defaults until the caller sets them on the returned item.
            OrderLineItem modifier = null;
            modifier = new OrderLineItem(id, posId);
            AddModifier(modifier);

            return modifier;
        }
    }
}
