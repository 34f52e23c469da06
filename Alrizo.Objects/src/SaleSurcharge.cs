/*
 * Represents an extra charge on a sale, with its own tax, both in integer US cents and linked to
 * the sale by SaleId.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
    [JsonObject(MemberSerialization.OptIn)]
    public class SaleSurcharge : MetaDataModel<SaleSurcharge>
    {
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Amount")]
        [Description("The amount of the surcharge in US cents")]
        public int Amount { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Name")]
        [Description("The name of the surcharge")]
        public string Name { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Sale ID")]
        [Description("The id of the parent")]
        public string SaleId { get; set; }

        /// <summary>
        /// Optional in JSON and zero by default. The four-argument constructor always passes 0, so
        /// any tax is set afterwards.
        /// </summary>
        [JsonProperty]
        [DisplayName("Tax Amount")]
        [Description("The amount of the tax on the surcharge in US cents")]
        public int TaxAmount { get; set; }

        /// <summary>
        /// Empty name and ids with zero amounts.
        /// </summary>
        public SaleSurcharge() : this(0,"","","", 0)
        {
        }
        
        public SaleSurcharge(int amount, string name, string id, string saleId) : this(amount, name, id, saleId, 0)
        {
        }

        /// <summary>
        /// Both public constructors route here; the id goes to the base model and the rest go to
        /// properties.
        /// </summary>
        protected SaleSurcharge(int amount, string name, string id, string saleId, int taxAmount):
            base(id)
        {
            Amount = amount;
            Name = name;
            SaleId = saleId;
            TaxAmount = taxAmount;
        }
    }
}
