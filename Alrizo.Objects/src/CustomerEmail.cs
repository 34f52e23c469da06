using Newtonsoft.Json;
using System.ComponentModel;

namespace Alrizo.Objects
{
	/// <summary>
	/// Represents a simple customer email address.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class CustomerEmail : MetaDataModel<CustomerEmail>
	{
		/// <summary>
		/// Gets or sets the customer id.
		/// </summary>
		/// <value>The customer id.</value>
		[JsonProperty(Required = Required.Always)]
		[DisplayName("Customer Id")]
		[Description("The id of the parent")]
		public string CustomerId { get; set; }
		/// <summary>
		/// Gets or sets the email.
		/// </summary>
		/// <value>The email.</value>
		[JsonProperty(Required = Required.Always)]
		[DisplayName("Email")]
		[Description("The email address")]
		public string Email { get; set; }
		/// <summary>Default constructor</summary>
		public CustomerEmail() : this("", "", "") { }
		/// <summary>Parameterized constructor.</summary>
		/// <param name="customerId">Customer identifier.</param>
		/// <param name="email">Email.</param>
		/// <param name="id">Identifier.</param>
        public CustomerEmail(string customerId, string email, string id) : base(id) {
            // The id goes to the base class. CustomerId and Email are required in JSON, but the
            // default constructor leaves them as "", which still counts as present.
            CustomerId = customerId;
            Email = email;
        }
    }
}
