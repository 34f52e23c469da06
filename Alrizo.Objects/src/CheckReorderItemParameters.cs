using System.Collections.Generic;
using System.ComponentModel;

using Newtonsoft.Json;

namespace Alrizo.Objects
{
    /// <summary>
    /// Defines a reorder request.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CheckReorderItemParameters : MetaDataModel<CheckReorderItemParameters>
    {
        /// <summary>
        /// Gets or sets the check id.
        /// </summary>
        /// <value>The check id.</value>
        [JsonProperty]
        [DisplayName("Check ID")]
        [Description("The ID of the Check that we are reordering an item on.")]
        public string CheckId { get; set; }
        /// <summary>
        /// Gets or sets the employee id.
        /// </summary>
        /// <value>The employee id.</value>
        [JsonProperty]
        [DisplayName("Employee ID")]
        [Description("Employee ID to attribute reorder to.")]
        public string EmployeeId { get; set; }
        /// <summary>
        /// Gets or sets the list of items to process.
        /// </summary>
        /// <value>The reorder items.</value>
        [JsonProperty]
        [DisplayName("Checks")]
        [Description("If the query succeeds, the list of checks meeting the criteria.")]
        public List<CheckReorderItem> Items { get; set; }

        /// <summary>Public Constructor</summary>
        public CheckReorderItemParameters() : this("", "") { }
        /// <summary>Public Constructor</summary>
        /// <param name="checkId">Check Id.</param>
        /// <param name="employeeId">Employee Id.</param>
        protected CheckReorderItemParameters(string checkId, string employeeId)
        {
            // Items starts empty so callers can add reorder lines directly. Both ids default to ""
            // rather than null.
            CheckId = checkId;
            EmployeeId = employeeId;
            Items = new List<CheckReorderItem>();
        }
    }
}
