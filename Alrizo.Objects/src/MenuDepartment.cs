using System.Collections.Generic;

using Newtonsoft.Json;

namespace Alrizo.Objects
{
    /// <summary>
	/// Menu.Department is a class that represents departments on the menu. Menu departments can be nested within
	/// each other for unlimited menu categorization. Departments are pointed to a specific department at the POS.
	/// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class MenuDepartment : MetaDataModel<MenuDepartment>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MenuDepartment"/> class.
        /// </summary>
        public MenuDepartment() : base("")
        {
        }

        /// <summary>
        /// Gets or sets the POS displays the department categorized by this name.
        /// </summary>
        /// <value>The name to display for this category.</value>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Name")]
        [System.ComponentModel.Description(@"The name to display for this category.")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the ID of the POS Department that this category represents and should display items for.
        /// </summary>
        /// <value>The id to identify this department at the POS.</value>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"DepartmentId")]
        [System.ComponentModel.Description(@"The id to identify this department at the POS.")]
        public string DepartmentId { get; set; }

        /// <summary>
        /// Gets or sets the items in the menu category.
        /// </summary>
        /// <value>List of items in this department.</value>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Items")]
        [System.ComponentModel.Description(@"List of items in this department.")]
        public List<MenuItem> Items { get; set; } = new List<MenuItem>();
    }
}
