/*
 * Records one tip on a sale in integer US cents with its tip type. The parameterless form defaults
 * to a zero cash tip with an empty id.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
    [JsonObject(MemberSerialization.OptIn)]
    public class SaleTip : MetaDataModel<SaleTip>
    {
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Amount")]
        [Description("The amount of tip in US cents.")]
        public int Amount { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Tip Type")]
        [Description("The type of tip.")]
        public SaleTipType TipType { get; set; }

        public SaleTip() : this(0, "", SaleTipType.Cash)
        {
        }

        /// <summary>
        /// Unlike the other sale children here, a tip stores no sale id.
        /// </summary>
        public SaleTip(int amount, string id, SaleTipType tipType) : base(id)
        {
            Amount = amount;
            TipType = tipType;
        }
    }
}
