/*
 * Carries the error data that a response item stores as its result: a numeric code, a name, a
 * description and details. Every property is written to JSON; the description goes out under
 * "desc" and the others use their property names.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Alrizo.Objects
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class QueueTransactionResponseItemError : DataModel
    {
        [JsonProperty()]
        [DisplayName("Code")]
        [Description("The error code")]
        public int Code { get; set; }

        [JsonProperty("desc")]
        [DisplayName("Description")]
        [Description("A description of the error")]
        public string Description { get; set; }

        [JsonProperty()]
        [DisplayName("Details")]
        [Description("The error details")]
        public string Details { get; set; }

        [JsonProperty()]
        [DisplayName("Name")]
        [Description("The name of the error")]
        public string Name { get; set; }

        /// <summary>
        /// Starts with code 0 and empty strings; SetError in the response item sets every field
        /// afterwards.
        /// </summary>
        public QueueTransactionResponseItemError() :
            this(0, "", "", "")
        {
        }

        /// <summary>
        /// The base is given an empty string, not one of the error fields.
        /// </summary>
        protected QueueTransactionResponseItemError(int code, string description, string details, string name) :
            base("")
        {
            Code = code;
            Description = description;
            Details = details;
            Name = name;
        }
    }
}
