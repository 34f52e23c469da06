using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
    /// <summary>
    /// A model for adding an item to a check.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CheckAdd : MetaDataModel<CheckAdd>
    {
	    /// <summary>
	    /// Starts with an empty list so that Items is not null on a new request; a setter may still
	    /// assign null.
	    /// </summary>
	    private List<CheckAddItem> _items = new List<CheckAddItem>();

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckAdd"/> class.
		/// </summary>
		public CheckAdd() : base("")
		{
        }

		/// <summary>
		/// Gets or sets the ID of the Check that we are add an item on.
		/// </summary>
		/// <value>The check identifier.</value>
		[JsonProperty(Required = Required.Always)]
		[DisplayName("Check Id")]
		[Description("The ID of the Check that we are add an item on.")]
		public string CheckId { get; set; }

	    /// <summary>
	    /// Gets or sets the employee id adding the item.
	    /// </summary>
	    /// <value>The employee ID.</value>
	    [JsonProperty(Required = Required.Always)]
		[DisplayName("Employee Id")]
		[Description("The employee id adding the item.")]
		public string EmployeeId { get; set; }

	    /// <summary>
	    /// Gets or sets the section to add the check to.
	    /// </summary>
	    /// <value>The section ID.</value>
	    [JsonProperty]
		[DisplayName("Section Id")]
		[Description("The section associated with starting this check.")]
		public string SectionId { get; set; }

	    /// <summary>
	    /// Gets or sets the table to add the check to.
	    /// </summary>
	    /// <value>The table ID.</value>
	    [JsonProperty]
		[DisplayName("Table Id")]
		[Description("The table associated with starting this check.")]
		public string TableId { get; set; }

	    /// <summary>
	    /// Gets or sets the list of items to add.
	    /// </summary>
	    /// <value>The list of items.</value>
	    [JsonProperty(Required = Required.Always)]
		[DisplayName("Items")]
		[Description("A list of items to add to the check.")]
		public List<CheckAddItem> Items
	    {
		    // Items is Required.Always, so incoming JSON without it fails to deserialise instead
		    // of leaving the empty default.
		    get { return _items; }
		    set { _items = value; }
	    }
	}
}
