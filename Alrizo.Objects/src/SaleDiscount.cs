/*
 * Records a discount applied to a sale: an amount, the discount's id, a name and the sale's id,
 * with its own id passed to the base model. All four properties are required when reading JSON.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Alrizo.Objects
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class SaleDiscount : MetaDataModel<SaleDiscount>
    {
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Amount")]
        [Description("The amount of the discount in US cents")]
        public int Amount { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Discount ID")]
        [Description("The id of the associated Discount")]
        public string DiscountId { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Name")]
        [Description("The name of the discount")]
        public string Name { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Sale ID")]
        [Description("The id of the parent")]
        public string SaleId { get; set; }

        /// <summary>
        /// The default has amount 0 and empty strings for every id and the name.
        /// </summary>
        public SaleDiscount() :
            this(0, "", "", "", "")
        {
        }

        /// <summary>
        /// The id parameter sits between name and saleId and goes only to the base, so keep the
        /// argument order in view when calling with two id strings.
        /// </summary>
        public SaleDiscount(int amount, string discountId, string name, string id, string saleId) :
            base(id)
        {
            Amount = amount;
            DiscountId = discountId;
            Name = name;
            SaleId = saleId;
        }
    }
}
