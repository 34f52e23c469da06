/*
 * Records one payment toward a sale: the amount and tip in integer US cents, the tender type and
 * media type, and optional card, customer and token fields. The public constructors differ only in
 * whether a universal token is given. Both pass an empty card type and customer id into the
 * protected constructor, which assigns every field except TipAmount, so TipAmount stays 0 until
 * set.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
    /// <summary>
    /// SalePayment Class
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class SalePayment : MetaDataModel<SalePayment>
    {
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Amount")]
        [Description("The amount of the payment in us cents")]
        public int Amount { get; set; }

        [JsonProperty]
        [DisplayName("Card Type")]
        [Description("The type of card if it is credit")]
        public string CardType { get; set; }

        [JsonProperty]
        [DisplayName("Customer Id")]
        [Description("The id referencing the Customer")]
        public string CustomerId { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Sale ID")]
        [Description("The id of the parent")]
        public string SaleId { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Media Type Id")]
        [Description("The id of the referenced media type")]
        public string MediaTypeId { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Tender Type")]
        [Description("The type of the tender")]
        public SalePaymentTenderType TenderType { get; set; }

        /// <summary>
        /// By its description this is part of Amount, not added to it; nothing here separates the
        /// two.
        /// </summary>
        [JsonProperty]
        [DisplayName("Tip Amount")]
        [Description("The amount of tip included in this payment in us cents")]
        public int TipAmount { get; set; }

        [JsonProperty]
        [DisplayName("Universal Token")]
        [Description("The Shift4 Universal Token")]
        public string UniversalToken { get; set; }

        /// <summary>
        /// Defaults to a zero cash payment with empty ids and token, through the six-argument
        /// public constructor.
        /// </summary>
        public SalePayment() : this(0,"","","", SalePaymentTenderType.Cash, "")
        {
        }
        
        /// <summary>
        /// Same as the token overload with an empty token, for tenders that carry none.
        /// </summary>
        public SalePayment(int amount, string id, string mediaTypeId, string saleId, SalePaymentTenderType tenderType) : this(amount, "", "",
            id, mediaTypeId, saleId, tenderType, "")
        {
        }
        
        public SalePayment(int amount, string id, string mediaTypeId, string saleId,
            SalePaymentTenderType tenderType, string universalToken) : this(amount, "", "", 
            id, mediaTypeId, saleId, tenderType,  universalToken)
        {
        }
        
        /// <summary>
        /// This order places card type and customer id between amount and id, so positional calls
        /// must match it.
        /// </summary>
        protected SalePayment(int amount, string cardType,  string customerId, string id,
            string mediaTypeId, string saleId, SalePaymentTenderType tenderType, string universalToken) :
            base(id)
        {
            Amount = amount;
            CardType = cardType;
            CustomerId = customerId;
            MediaTypeId = mediaTypeId;
            SaleId = saleId;
            TenderType = tenderType;
            UniversalToken = universalToken;
        }
    }
}
