/*
 * Carries the filter for looking up a sale by check code. The check code defaults to empty, and
 * the base model is built without an id.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
    [JsonObject(MemberSerialization.OptIn)]
    public class SaleQueryParameters : MetaDataModel<SaleQueryParameters>
    {
        [JsonProperty]
        [DisplayName("Check Code")]
        [Description("Returns sale with this check code.")]
        public string CheckCode { get; set; }
        
        public SaleQueryParameters() : this(string.Empty)
        {
        }
        
        protected SaleQueryParameters(string checkCode) : base()
        {
            CheckCode = checkCode;
        }
    }
}
