/*
 * Groups line items under an id and a name within an order, and defines group identity by Id
 * alone. Equals and GetHashCode both use Id, which lets Order.GetGroup find a group with a bare
 * OrderLineGroup(id) probe and lets Order.AddGroup skip repeated ids.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
    [JsonObject(MemberSerialization.OptIn)]
    public class OrderLineGroup : TableModel, IEquatable<OrderLineGroup>
    {
        [JsonProperty]
        [DisplayName("Line Items")]
        [Description("The lines items for this portion of the order")]
        public List<OrderLineItem> LineItems { get; set; }
        [JsonProperty]
        [DisplayName("Name")]
        [Description("The name of the line item.")]
        public string Name { get; set; }
        [JsonProperty]
        [DisplayName("Order ID")]
        [Description("A unique identifier for the order.")]
        public string OrderId { get; set; }
        public virtual Order Order { get; set; }

        public OrderLineGroup() : this("", new List<OrderLineItem>(), "")
        { }

        public OrderLineGroup(string id, string name) : this(id, new List<OrderLineItem>(), name)
        { }

        /// <summary>
        /// Serves as a lookup probe in Order.GetGroup, where only the Id matters for equality.
        /// </summary>
        public OrderLineGroup(string id) : this(id, new List<OrderLineItem>(), "")
        { }

        protected OrderLineGroup(string id, List<OrderLineItem> lineItems, string name) : base(id)
        {
            LineItems = lineItems;
            Name = name;
        }

        /// <summary>
        /// Returns the created item so the caller can fill it in after it has been appended.
        /// </summary>
        public OrderLineItem AddItem(string id, string posId)
        {
            OrderLineItem item = new OrderLineItem(id, posId);
            AddItem(item);
            return item;
        }

        /// <summary>
        /// No duplicate check, unlike Order.AddGroup, so the same item can be added twice;
        /// LineItems must be non-null.
        /// </summary>
        public void AddItem(OrderLineItem item)
        {
            LineItems.Add(item);
        }

        /// <summary>
        /// Two groups are equal when their Ids are equal. Name and items play no part, and a null
        /// argument is never equal.
        /// </summary>
        public bool Equals(OrderLineGroup other)
        {
            if (other != null)
            {
                return Id.Equals(other.Id);
            }
            return false;
        }

        public override bool Equals(Object obj)
        {
            // Any other type fails the as-cast and gives null, which Equals(OrderLineGroup) then
            // reports as not equal.
            return obj != null && Equals(obj as OrderLineGroup);
        }

        /// <summary>
        /// Matches Equals by using only Id, so groups with the same Id also behave as one key in
        /// hashed collections.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
