namespace Alrizo.Objects {
    using System.ComponentModel;

    using Newtonsoft.Json;

    /// <summary>
    /// Defines a request to get a <see cref="Check">Check</see>.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CheckQueryParameters : MetaDataModel<CheckQueryParameters> {
        /// <summary>
        /// Gets or sets the check id.
        /// </summary>
        /// <value>The check id.</value>
        [JsonProperty]
        [DisplayName("Check ID")]
        [Description("Returns check with this id.")]
        public string CheckId { get; set; }
        /// <summary>
        /// Gets or sets the check number.
        /// </summary>
        /// <value>The check number.</value>
        [JsonProperty]
        [DisplayName("Check Number")]
        [Description("Return checks with this check number.")]
        public int CheckNumber { get; set; }
        /// <summary>
        /// Gets or sets the check status.
        /// </summary>
        /// <value>The check status.</value>
        [JsonProperty]
        [DisplayName("Check Status")]
        [Description("The status of the check type to return.")]
        public CheckStatusType CheckStatus { get; set; }
        /// <summary>
        /// Gets or sets the employee id.
        /// </summary>
        /// <value>The employee id.</value>
        [JsonProperty]
        [DisplayName("Employee ID")]
        [Description("Return checks for this Employee.")]
        public string EmployeeId { get; set; }
        /// <summary>
        /// Gets or sets the table number.
        /// </summary>
        /// <value>The table number.</value>
        [JsonProperty]
        [DisplayName("Table Number")]
        [Description("Return checks with this table number.")]
        public string TableNumber { get; set; }
        /// <summary>Public Constructor</summary>
        public CheckQueryParameters() : this("", 0, CheckStatusType.Open, "", "") { }
        /// <summary>Public Constructor</summary>
        /// <param name="checkId">Check Id.</param>
        /// <param name="checkNumber">Check Number.</param>
        /// <param name="checkStatus">Check Status.</param>
        /// <param name="employeeId">Employee Id.</param>
        /// <param name="tableNumber">Table Number.</param>
        protected CheckQueryParameters(string checkId, int checkNumber, CheckStatusType checkStatus, string employeeId,
                                       string tableNumber) {
            // The parameterless constructor defaults to CheckNumber 0, Open status and empty
            // strings. Every property is serialized, so these defaults go out as query values
            // unless they are overwritten.
            CheckId = checkId;
            CheckNumber = checkNumber;
            CheckStatus = checkStatus;
            EmployeeId = employeeId;
            TableNumber = tableNumber;
        }
    }
}
