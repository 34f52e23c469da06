/*
 * Holds the connection details returned for a registration (endpoint parts, credentials, public
 * key and the upstream and downstream queue names) and maps them to and from JSON with
 * Newtonsoft.Json. Every JSON property is required, so FromJson throws when any of them is
 * missing. URI assembles the endpoint from the stored parts on each read. ToSecureString uses URI
 * to show the endpoint and queues without the user name, password or public key.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Text;

namespace BoneHorseTest
{
    /// <summary>
    /// OptIn keeps URI, which has no JsonProperty, out of the serialized form.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class RegistrationObjectResponse
    {
        #region - Private Members -

        #endregion

        #region - Private Methods -

        #endregion

        #region - Protected Members -

        #endregion

        #region - Protected Methods -

        #endregion

        #region - Public Properties -

        /// <summary>Domain</summary>
        [JsonProperty("domain", Required = Required.Always)]
        public string Domain { get; set; }

        /// <summary>DownstreamQueue</summary>
        [JsonProperty("downstreamQueue", Required = Required.Always)]
        public string DownstreamQueue { get; set; }

        /// <summary>Password</summary>
        [JsonProperty("password", Required = Required.Always)]
        public string Password { get; set; }

        /// <summary>Port</summary>
        [JsonProperty("port", Required = Required.Always)]
        public string Port { get; set; }

        /// <summary>Protocol</summary>
        [JsonProperty("protocol", Required = Required.Always)]
        public string Protocol { get; set; }

        /// <summary>PublicKey</summary>
        [JsonProperty("publicKey", Required = Required.Always)]
        public string PublicKey { get; set; }
        
        /// <summary>UpstreamQueue</summary>
        [JsonProperty("upstreamQueue", Required = Required.Always)]
        public string UpstreamQueue { get; set; }

        /// <summary>UserName</summary>
        [JsonProperty("username", Required = Required.Always)]
        public string UserName { get; set; }

        /// <summary>URI</summary>
        public Uri URI
        { 
            get { return new Uri(string.Format("{0}://{1}:{2}/", Protocol, Domain, Port)); }
        }
        #endregion

        #region - Public Methods -

        /// <summary>Deserializes the specified JSON string</summary>
        /// <param name="json">JSON string</param>
        public static RegistrationObjectResponse FromJson(string json)
        {
            // declare our deserialzed object
            RegistrationObjectResponse ro = JsonConvert.DeserializeObject<RegistrationObjectResponse>(json);

            // return the result
            return ro;
        }
        /// <summary>
        /// Serializes all eight JSON properties, credentials included, and indents the output when
        /// format is true.
        /// </summary>
        public string ToJson(bool format)
        {
            string json = "";

            // if we want to format the output
            if (format)
            {
                json = JsonConvert.SerializeObject(this, Formatting.Indented);
            }
            else
            {
                json = JsonConvert.SerializeObject(this);
            }

            return json;
        }
        /// <summary>
        /// Returns indented JSON, so the password and public key are part of this text.
        /// </summary>
        public override string ToString()
        {
            return ToJson(true);
        }
        public string ToSecureString()
        {
            // declare our builder
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("{");
            // Because this line reads URI, a malformed Protocol, Domain or Port makes this method
            // throw as well.
            builder.AppendLine(string.Format("\t\"{0}\":\"{1}\",", "URI", URI.ToString()));
            builder.AppendLine(string.Format("\t\"{0}\":\"{1}\",", "DownstreamQueue", DownstreamQueue));
            // The last entry has no trailing comma, which keeps the block valid JSON as long as
            // the values need no escaping.
            builder.AppendLine(string.Format("\t\"{0}\":\"{1}\"", "UpstreamQueue", UpstreamQueue));
            builder.AppendLine("}");

            // return
            return builder.ToString();
        }
        #endregion
    }
}
