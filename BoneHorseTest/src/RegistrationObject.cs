/*
 * Carries a registration request's product, secret and store id to and from JSON through
 * Newtonsoft.Json. FromJson and ToJson round-trip the three fields under the JSON names product,
 * guid and storeId. ToSecureString renders a readable summary that leaves the secret out.
 */
using Newtonsoft.Json;
using System.Text;

namespace BoneHorseTest
{
    /// <summary>
    /// OptIn limits serialization to members tagged with JsonProperty, and Required.Always makes
    /// Newtonsoft throw when any of them is missing or null, both when reading and when writing.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class RegistrationObject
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

        /// <summary>Product</summary>
        [JsonProperty("product", Required = Required.Always)]
        public string Product { get; set; }

        /// <summary>Secret</summary>
        [JsonProperty("guid", Required = Required.Always)]
        public string Secret { get; set; }

        /// <summary>StoreId</summary>
        [JsonProperty("storeId", Required = Required.Always)]
        public string StoreId { get; set; }
        #endregion

        #region - Public Methods -

        /// <summary>Deserializes the specified JSON string</summary>
        /// <param name="json">JSON string</param>
        public static RegistrationObject FromJson(string json)
        {
            // declare our deserialzed object
            RegistrationObject ro = JsonConvert.DeserializeObject<RegistrationObject>(json);

            // return the result
            return ro;
        }
        /// <summary>
        /// Produces indented output when format is true and single-line output otherwise; both
        /// forms include the secret.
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
        /// Returns pretty-printed JSON, so the secret appears wherever ToString is called.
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
            // Values are inserted as they are, and the labels Product and Store differ from the
            // JSON names, so this text is for display and cannot be read back by FromJson.
            builder.AppendLine(string.Format("\t\"{0}\":\"{1}\",", "Product", Product));
            builder.AppendLine(string.Format("\t\"{0}\":\"{1}\"", "Store", StoreId));
            builder.AppendLine("}");

            // return
            return builder.ToString();
        }
        #endregion
    }
}
