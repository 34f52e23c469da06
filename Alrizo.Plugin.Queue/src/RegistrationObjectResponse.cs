/*
 * Models a JSON registration reply read and written with Newtonsoft.Json, where only properties
 * marked JsonProperty take part. A non-null nested error object marks the reply as failed. The
 * connection fields are joined into a URI or printed without the credentials.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Alrizo.Plugin
{
    [JsonObject(MemberSerialization.OptIn)] //opt-out is default; opt-in uses [JsonProperty] attribute to mark fields to include
    public class RegistrationObjectErrorResponse
    {
        [JsonProperty("code")]
        public int Code { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("details")]
        public string Details { get; set; }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }

    [JsonObject(MemberSerialization.OptIn)] //opt-out is default; opt-in uses [JsonProperty] attribute to mark fields to include
    public class RegistrationObjectResponse
    {
        [JsonProperty("domain")]
        public string Domain { get; set; }

        [JsonProperty("downstreamQueue")]
        public string DownstreamQueue { get; set; }

        [JsonProperty("error")]
        public RegistrationObjectErrorResponse Error { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("port")]
        public string Port { get; set; }

        [JsonProperty("protocol")]
        public string Protocol { get; set; }

        [JsonProperty("publicKey")]
        public string PublicKey { get; set; }

        [JsonProperty("upstreamQueue")]
        public string UpstreamQueue { get; set; }

        [JsonProperty("username")]
        public string UserName { get; set; }

        public bool IsError
        {
            get { return Error != null; }
        }

        public Uri URI
        {
            get { return new Uri(string.Format("{0}://{1}:{2}/", Protocol, Domain, Port)); }
        }

        /// <summary>
        /// Serializes every JsonProperty field, Password included; IsError and URI have no
        /// attribute, so opt-in leaves them out.
        /// </summary>
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        public string ToSecureString()
        {
            // Leaves out username, password and public key; doubled braces emit literal braces.
            return string.Format(
                "{{\n\tURI:{0}\n\tDownstreamQueue:{1}\n\tUpstreamQueue:{2}\n}}",
                URI, DownstreamQueue, UpstreamQueue
            );
        }

        public string MaskedCredentials()
        {
            // Keeps the last four characters, so "administrator" gives "ator"; four or fewer, like
            // "bob", become "*".
            string username = UserName.Length > 4 ? UserName.Substring(UserName.Length - 4) : "*";
            string password = Password.Length > 4 ? Password.Substring(Password.Length - 4) : "*";
            return "{" + username + "/" + password + "}";
        }
    }
}
