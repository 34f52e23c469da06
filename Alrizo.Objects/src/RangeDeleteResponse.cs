/*
 * Carries the result of a range delete, the count held in Removed, and it is built on
 * MetaDataModel like the parameters type.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Versioning;

namespace Alrizo.Objects
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class RangeDeleteResponse : MetaDataModel<RangeDeleteResponse>
    {
        [JsonProperty]
        public int Removed { get; set; }
    }
}
