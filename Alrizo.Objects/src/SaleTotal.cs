/*
 * Holds the rolled-up money figures for a sale, each in integer US cents, with only SaleId
 * required in JSON. Nothing here adds up the parts; callers compute and assign each total. Both
 * public constructors start every amount at zero.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
    [JsonObject(MemberSerialization.OptIn)]
    public class SaleTotal : MetaDataModel<SaleTotal>
    {
        [JsonProperty]
        [DisplayName("Discount Total")]
        [Description("The total discounts for this sale in US cents")]
        public int DiscountTotal { get; set; }

        /// <summary>
        /// By its description this sums all items on the sale, though this class never reads an
        /// item list.
        /// </summary>
        [JsonProperty]
        [DisplayName("Item Total")]
        [Description("The total of all items on the sale in US cents")]
        public int ItemTotal { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Sale ID")]
        [Description("The id of the parent")]
        public string SaleId { get; set; }

        [JsonProperty]
        [DisplayName("Surcharge Total")]
        [Description("The total of all surcharges on the sale in US cents")]
        public int SurchargeTotal { get; set; }

        [JsonProperty]
        [DisplayName("Tax Total")]
        [Description("The total of all taxes on the sale in US cents")]
        public int TaxTotal { get; set; }

        [JsonProperty]
        [DisplayName("Tip Total")]
        [Description("The tip total in US cents")]
        public int TipTotal { get; set; }

        /// <summary>
        /// The grand total is stored, not derived from the other totals, so keeping it in step with
        /// them falls to whoever sets them.
        /// </summary>
        [JsonProperty]
        [DisplayName("Total")]
        [Description("The grand total in US cents")]
        public int Total { get; set; }

        public SaleTotal() : this(0, 0, "","",0,0,0,0)
        {
        }

        /// <summary>
        /// Opens a totals record for a sale: only the record's own id and the sale id are set, and
        /// every total starts at 0.
        /// </summary>
        public SaleTotal(string id, string saleId) : this(0,0, id, saleId, 0,0,0,0)
        {
            
        }

        protected SaleTotal(int discountTotal, int itemTotal, string id, string saleId, int surchargeTotal, int taxTotal,
            int tipTotal, int total): base(id)
        {
            DiscountTotal = discountTotal;
            ItemTotal = itemTotal;
            SaleId = saleId;
            SurchargeTotal = surchargeTotal;
            TaxTotal = taxTotal;
            TipTotal = tipTotal;
            Total = total;
        }
    }
}
