/*
 * Carries plugin registration details that Json.NET serializes and deserializes under the listed
 * camel-case keys, including only attributed members. Every field is required, so a missing value
 * makes deserialization fail and a null one makes serialization fail. ToString emits the full JSON
 * including Secret, while ToSecureString builds a readable summary that leaves Secret out.
 */
using Newtonsoft.Json;

namespace Alrizo.Plugin
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RegistrationObject
    {
        [JsonProperty("product", Required = Required.Always)]
        public string Product { get; set; }

        [JsonProperty("guid", Required = Required.Always)]
        public string Secret { get; set; }

        [JsonProperty("storeId", Required = Required.Always)]
        public string StoreId { get; set; }

        [JsonProperty("clientVersion", Required = Required.Always)]
        public string ClientVersion { get; set; }

        [JsonProperty("productVersion", Required = Required.Always)]
        public string ProductVersion { get; set; }

        [JsonProperty("pluginVersion", Required = Required.Always)]
        public string PluginVersion { get; set; }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        public string ToSecureString()
        {
            return "{\n\tProduct:" + Product + "\n\tStore:" + StoreId + "\n\tClientVersion:" + ClientVersion + "\n\tProductVersion:" + ProductVersion + "\n\tPluginVersion:" + PluginVersion + "\n}";
        }
    }
}
