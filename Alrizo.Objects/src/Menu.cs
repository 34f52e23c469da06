using System.Collections.Generic;

using Newtonsoft.Json;

namespace Alrizo.Objects
{
    /// <summary>
    /// Menu, as you might imagine is a menu of item you can pick off of when ordering a meal. The 
    /// Menu consists of an ordered collection of Departments (e.g. Appetizers, Desserts). Each Department
    /// is an ordered collection of Items (e.g. Chicken Fingers, Salad, Soup of the Day, Sundae for Appies,
    /// or Cookies, Ice Cream, Spumoni for Desserts). The Item knows how to order itself.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Menu : MetaDataModel<Menu>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Menu"/> class.
        /// </summary>
        public Menu() : base("")
        {
        }

        /// <summary>
        /// Gets or sets the Menu name.
        /// </summary>
        /// <value>The name of the menu.</value>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Name")]
        [System.ComponentModel.Description(@"The name of the menu.")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the Departments defined on the menu. Invisible departments are not included, only top level departments are included; items within departments should be retrieved.
        /// </summary>
        /// <value>List of departments.</value>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Departments")]
        [System.ComponentModel.Description(@"List of departments.")]
        public List<MenuDepartment> Departments { get; set; } = new List<MenuDepartment>();
    }
}
