using System.ComponentModel;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
	/// <summary>
	/// Object used to respond to a ping request.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class PingResponse
	{
        /// <summary>
        /// Gets or sets whether the ping to the agent was successful.
        /// </summary>
        /// <value>True if ping was successful, False if it was not.</value>
        [JsonProperty]
        [DisplayName("Ping was successful")]
        [Description("The ping to the agent was successful.")]
        public bool Success { get; set; }
    }
}
