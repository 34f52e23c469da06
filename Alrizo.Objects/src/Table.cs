/*
 * Describes a named table, optionally placed in a section through SectionId; only Name is required
 * in JSON.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
    [JsonObject(MemberSerialization.OptIn)]
    public class Table : MetaDataModel<Table>
    {
        [JsonProperty]
        [DisplayName("Description")]
        [Description("The description of the table")]
        public string Description { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Name")]
        [Description("The name of the table")]
        public string Name { get; set; }

        [JsonProperty]
        [DisplayName("Section Id")]
        [Description("The id of the Section that this table is in.")]
        public string SectionId { get; set; }

        /// <summary>
        /// Empty id, name and description.
        /// </summary>
        public Table() : this ("", "", "")
        {
        }

        /// <summary>
        /// Sets the id and name with an empty description. SectionId is not a constructor argument,
        /// so it stays null until assigned.
        /// </summary>
        public Table(string id, string name): this(id, name, "")
        {
        }

        protected Table(string id, string name, string description) : base(id)
        {
            Name = name;
            Description = description;
        }
    }
}
