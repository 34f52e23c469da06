/*
 * Describes one line of a sale for JSON exchange: an item with its quantity, prices, discounts and
 * nested modifiers. Because of the opt-in setting, only members marked JsonProperty are
 * serialized. Every constructor funnels into the protected one, which assigns each field except
 * OtherReceipts and RevenueClassId, so those two keep their defaults of false and null. The Add
 * methods build child discounts and modifiers and append them to lists that the constructors
 * always create, so adding works right after construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
    [JsonObject(MemberSerialization.OptIn)]
    public class SaleItem : MetaDataModel<SaleItem>
    {
        [JsonProperty]
        [DisplayName("Added At")]
        [Description("The date time the item was added")]
        public DateTime AddedAt { get; set; }

        [JsonProperty]
        [DisplayName("Discounts")]
        [Description("The discounts on this item")]
        public List<SaleItemDiscount> Discounts { get; set; }

        /// <summary>
        /// Required.Always makes Newtonsoft reject JSON where this is absent or null; the empty
        /// string set by the parameterless constructor still passes.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Item ID")]
        [Description("The item id of the item. Foreign Key Item")]
        public string ItemId { get; set; }

        /// <summary>
        /// Modifiers are themselves SaleItem objects, so an item can nest modifiers to any depth.
        /// </summary>
        [JsonProperty]
        [DisplayName("Modifiers")]
        [Description("The modifiers for this item")]
        public List<SaleItem> Modifiers { get; set; }

        [JsonProperty]
        [DisplayName("Other Receipts")]
        [Description("Whether or not this item considered as sales or 'other receipts'.")]
        public bool OtherReceipts { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Prices")]
        [Description("The prices for this item")]
        public SaleItemPrices Prices { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Quantity")]
        [Description("The number of items sold of this item")]
        public decimal Quantity { get; set; }

        [JsonProperty]
        [DisplayName("Revenue Class ID")]
        [Description("The id referencing the Revenue Class for this item")]
        public string RevenueClassId { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Sale ID")]
        [Description("The id of the parent")]
        public string SaleId { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Sale Item Type")]
        [Description("The type of the item")]
        public SaleType SaleItemType { get; set; }

        [JsonProperty]
        [DisplayName("Void Reason")]
        [Description("The reason an item was voided")]
        public string VoidReason { get; set; }

        /// <summary>
        /// Parameterless form, usable by Newtonsoft when deserializing: a MinValue timestamp, empty
        /// lists, zero quantity, empty ids and SaleType.Sale.
        /// </summary>
        public SaleItem() : this(DateTime.MinValue,
            new List<SaleItemDiscount>(),
            "",
            new List<SaleItem>(),
            new SaleItemPrices(),
            0,
            "",
            "",
            SaleType.Sale, "")
        {
        }

        public SaleItem(string itemId, decimal quantity, string id, string saleId, SaleType saleItemType) : this(DateTime.MinValue,
            new List<SaleItemDiscount>(),
            itemId,
            new List<SaleItem>(),
            new SaleItemPrices(),
            quantity,
            id,
            saleId,
            saleItemType, "")
        {
        }

        protected SaleItem(DateTime addedAt, List<SaleItemDiscount> discounts, string itemId, List<SaleItem> modifiers,
            SaleItemPrices prices, decimal quantity, string id, string saleId, SaleType saleItemType, string voidReason) : base(id)
        {
            AddedAt = addedAt;
            Discounts = discounts;
            ItemId = itemId;
            Modifiers = modifiers;
            Prices = prices;
            Quantity = quantity;
            SaleId = saleId;
            SaleItemType = saleItemType;
            VoidReason = voidReason;
        }

        /// <summary>
        /// The new discount takes the given id as its own id and this item's Id as its SaleItemId,
        /// and its DiscountId starts empty. For example, AddDiscount("d1", "Staff", 150) adds and
        /// returns a 150-cent discount named Staff that points back at this item.
        /// </summary>
        public SaleItemDiscount AddDiscount(string id, string name, int amount)
        {
            var discount = new SaleItemDiscount(amount, name, id, Id);
            AddDiscount(discount);
            return discount;
        }

        public void AddDiscount(SaleItemDiscount discount)
        {
            Discounts.Add(discount);
        }

        /// <summary>
        /// The modifier is a fresh SaleItem with empty lists and default prices. Unlike a discount,
        /// it stores no id of this parent item, only the saleId passed in.
        /// </summary>
        public SaleItem AddModifier(string id, string saleId, string itemId, decimal quantity, SaleType saleItemType)
        {
            var item = new SaleItem(itemId, quantity, id, saleId, saleItemType);
            AddModifier(item);
            return item;
        }

        public void AddModifier(SaleItem modifier)
        {
            Modifiers.Add(modifier);
        }
    }
}
