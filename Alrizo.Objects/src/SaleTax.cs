/*
 * Records one tax amount on a sale in integer US cents, keyed by the tax it applies. Both fields
 * must be present and non-null in JSON.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
    [JsonObject(MemberSerialization.OptIn)]
    public class SaleTax : MetaDataModel<SaleTax>
    {
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Amount")]
        [Description("The amount of tax in US cents.")]
        public int Amount { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Tax Id")]
        [Description("The id of the tax.")]
        public string TaxId { get; set; }

        public SaleTax() : this(0,"","")
        {
        }

        /// <summary>
        /// The id is this record's own id and goes to the base model; taxId names the referenced
        /// tax.
        /// </summary>
        public SaleTax(int amount, string id, string taxId) : base(id)
        {
            Amount = amount;
            TaxId = taxId;
        }
    }
}
