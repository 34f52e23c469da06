/*
 * Reports the outcome of a sale lookup: the found sale or error text, plus a success flag. It
 * starts as a success with no sale. SetSale fills in the sale without touching Success, while
 * SetError records both messages and sets Success to false. A response on which SetError is never
 * called therefore reports success even when Sale is null.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
    [JsonObject(MemberSerialization.OptIn)]
    public class SaleQueryResponse : MetaDataModel<SaleQueryResponse>
    {
        [JsonProperty]
        [DisplayName("Sale")]
        [Description("If the query succeeds, the Sale object is set.")]
        public Sale Sale { get; set; }

        [JsonProperty]
        [DisplayName("Error Message")]
        [Description("If the query failed, this will provide some details.")]
        public string ErrorMessage { get; set; }

        [JsonProperty]
        [DisplayName("Success")]
        [Description("Indicates whether the query succeeded at the POS.")]
        public bool Success { get; set; }

        [JsonProperty]
        [DisplayName("User Error Message")]
        [Description("If the payment failed, this will have a user-friendly error message.")]
        public string UserErrorMessage { get; set; }

        public SaleQueryResponse() : this(null, string.Empty,true)
        {
        }

        /// <summary>
        /// UserErrorMessage is not assigned here, so it stays null until SetError runs.
        /// </summary>
        protected SaleQueryResponse(Sale sale, string errorMessage, bool success) 
        {
            Sale = sale;
            ErrorMessage = errorMessage;
            Success = success;
        }

        public void SetSale(Sale sale)
        {
            Sale = sale;
        }

        /// <summary>
        /// Leaving out the user message stores an empty string and replaces any earlier one.
        /// </summary>
        public void SetError(string errorMessage, string userErrorMessage = "")
        {
            ErrorMessage = errorMessage;
            Success = false;
            UserErrorMessage = userErrorMessage;
        }
    }
}
