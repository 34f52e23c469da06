/*
 * Holds the parameters for a range delete, which is a single date range.
 * QueueTransaction.AddDeleteResourceItem sends it with the action "rangeDelete".
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Versioning;

namespace Alrizo.Objects
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class RangeDeleteParameters : MetaDataModel<RangeDeleteParameters>
    {
        [JsonProperty]
        [DisplayName("Date range")]
        [Description("Deletes resource by date range")]
        public DateRange Range { get; set; }
    }
}
