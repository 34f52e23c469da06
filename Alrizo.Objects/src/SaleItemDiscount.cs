using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
    /// <summary>
    /// A discount on a sale item, with every field required in JSON.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class SaleItemDiscount : MetaDataModel<SaleItemDiscount>
    {
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Amount")]
        [Description("The amount of the discount in US cents")]
        public int Amount { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Discount Id")]
        [Description("The id of the referenced Discount")]
        public string DiscountId { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Name")]
        [Description("The name of the discount")]
        public string Name { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Sale ID")]
        [Description("The id of the parent")]
        public string SaleItemId { get; set; }

        public SaleItemDiscount() : this(0,"","","")
        {
        }
        
        /// <summary>
        /// DiscountId starts empty, which still satisfies the required JSON property, until the
        /// caller sets the id of the referenced Discount.
        /// </summary>
        public SaleItemDiscount(int amount, string name, string id, string saleItemId):base(id)
        {
            Amount = amount;
            DiscountId = "";
            Name = name;
            SaleItemId = saleItemId;
        }
    }
}
