/*
 * Holds the money figures for one sale item, each in integer US cents, plus the id of the owning
 * sale item. No member computes any figure; callers set them all. The public constructor leaves
 * the discount and modifier amounts at zero.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
    [JsonObject(MemberSerialization.OptIn)]
    public class SaleItemPrices : MetaDataModel<SaleItemPrices>
    {
        /// <summary>
        /// Already reflects the quantity rather than a single unit; UnitPrice holds the per-unit
        /// figure.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Amount")]
        [Description("The amount of the item given the quantity in US cents")]
        public int Amount { get; set; }

        [JsonProperty]
        [DisplayName("Discount Amount")]
        [Description("The amount discounted on this item in US cents")]
        public int DiscountAmount { get; set; }

        [JsonProperty]
        [DisplayName("Modifier Amount")]
        [Description("The amount of the modifiers to this item in US cents")]
        public int ModifierAmount { get; set; }

        /// <summary>
        /// Stored, not derived. By its description, Amount 500 with ModifierAmount 100 and
        /// DiscountAmount 50 gives a Price of 550, and Tax is not included.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Price")]
        [Description(
            "The total price for the item excluding tax.  Amount + ModifierAmount - DiscountAmount in US cents")]
        public int Price { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Sale Item ID")]
        [Description("The id of the parent")]
        public string SaleItemId { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Tax")]
        [Description("The tax for this item in US cents")]
        public int Tax { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Unit Price")]
        [Description("The unit price of the item in US cents")]
        public int UnitPrice { get; set; }

        /// <summary>
        /// Zeroes every amount and uses empty ids.
        /// </summary>
        public SaleItemPrices() : this(0,0,0,0,"","",0,0)
        {
        }
        
        /// <summary>
        /// Passes 0 for DiscountAmount and ModifierAmount. The other arguments keep their names but
        /// are reordered for the protected constructor.
        /// </summary>
        public SaleItemPrices(int amount, int price, string id, string saleItemId, int tax, int unitPrice) :
            this(amount, 0, 0, price, id, saleItemId, tax, unitPrice)
        {
        }

        protected SaleItemPrices(int amount, int discountAmount, int modifierAmount, int price, string id,
            string saleItemId, int tax, int unitPrice) : base(id)
        {
            Amount = amount;
            DiscountAmount = discountAmount;
            ModifierAmount = modifierAmount;
            Price = price;
            SaleItemId = saleItemId;
            Tax = tax;
            UnitPrice = unitPrice;
        }
    }
}
