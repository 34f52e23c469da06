/*
 * Describes a revenue center by an active flag, a name and a description, with the id passed to
 * the base model. Active and Name are required when reading JSON, and Description may be absent.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Alrizo.Objects
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class RevenueCenter : MetaDataModel<RevenueCenter>
    {
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Active")]
        [Description("Whether or not the revenue center is active.")]
        public bool Active { get; set; }

        [JsonProperty()]
        [DisplayName("Description")]
        [Description("The description of the revenue center")]
        public string Description { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Name")]
        [Description("The name of the revenue center")]
        public string Name { get; set; }

        /// <summary>
        /// The default is an inactive center with an empty id, name and description.
        /// </summary>
        public RevenueCenter() :
            this(false, "", "", "")
        {
        }

        /// <summary>
        /// Public callers cannot set a description here; it starts as an empty string.
        /// </summary>
        public RevenueCenter(bool active, string id, string name) :
          this(active, id, name, "")
        {
        }

        /// <summary>
        /// The id goes only to the base constructor; this class keeps no field for it.
        /// </summary>
        protected RevenueCenter(bool active, string id, string name, string description) :
            base(id)
        {
            Active = active;
            Name = name;
            Description = description;
        }
    }
}
