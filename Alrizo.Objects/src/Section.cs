/*
 * Describes a named section with an optional description and section id; only Name is required in
 * JSON.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
namespace Alrizo.Objects
{
    [JsonObject(MemberSerialization.OptIn)]
    public class Section : MetaDataModel<Section>
    {
        [JsonProperty]
        [DisplayName("Description")]
        [Description("The description of the section")]
        public string Description { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Name")]
        [Description("The name of the section")]
        public string Name { get; set; }

        [JsonProperty]
        [DisplayName("Section Id")]
        [Description("The id of the section")]
        public string SectionId { get; set; }

        /// <summary>
        /// Passes an empty id to the base model and leaves Name, Description and SectionId null
        /// until they are set or deserialized.
        /// </summary>
        public Section() : base("")
        {
        }
    }
}
