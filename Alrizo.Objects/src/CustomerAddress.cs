using Newtonsoft.Json;
using System.ComponentModel;

namespace Alrizo.Objects
{
	/// <summary>
	/// Represents a simple customer address.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class CustomerAddress : MetaDataModel<CustomerAddress>
	{
		/// <summary>
		/// Gets or sets the city.
		/// </summary>
		/// <value>The city.</value>
		[JsonProperty]
		[DisplayName("City")]
		[Description("The city for this address.")]
		public string City { get; set; }
		/// <summary>
		/// Gets or sets the country.
		/// </summary>
		/// <value>The country.</value>
		[JsonProperty]
		[DisplayName("Country")]
		[Description("The country as a 2 letter abbreviation (its ISO 3166-1 alpha-2 code).")]
		public string Country { get; set; }
		/// <summary>
		/// Gets or sets the customer id.
		/// </summary>
		/// <value>The customer id.</value>
		[JsonProperty(Required = Required.Always)]
		[DisplayName("Customer Id")]
		[Description("The id of the parent")]
		public string CustomerId { get; set; }
		/// <summary>
		/// Gets or sets the line1.
		/// </summary>
		/// <value>The line1.</value>
		[JsonProperty(Required = Required.Always)]
		[DisplayName("Line 1")]
		[Description("The first address line.")]
		public string Line1 { get; set; }
		/// <summary>
		/// Gets or sets the line2.
		/// </summary>
		/// <value>The line2.</value>
		[JsonProperty]
		[DisplayName("Line 2")]
		[Description("The second address line.")]
		public string Line2 { get; set; }
		/// <summary>
		/// Gets or sets the postal code.
		/// </summary>
		/// <value>The postal code.</value>
		[JsonProperty]
		[DisplayName("Postal Code")]
		[Description("The postal code for the address.")]
		public string PostalCode { get; set; }
		/// <summary>
		/// Gets or sets the state.
		/// </summary>
		/// <value>The state.</value>
		[JsonProperty]
		[DisplayName("State")]
		[Description("The state as a 2 letter abbreviation.")]
		public string State { get; set; }
		/// <summary>Default constructor</summary>
		public CustomerAddress() : this("", "", "", "", "", "", "", "") { }
		/// <summary>Parameterized constructor.</summary>
		/// <param name="customerId">Customer identifier.</param>
		/// <param name="id">Identifier.</param>
		/// <param name="line1">Line1.</param>
		public CustomerAddress(string customerId, string id, string line1) : this("", "", customerId, id, line1, "", "", "") { }
		/// <summary>Protected parameterized constructor.</summary>
		/// <param name="city">City.</param>
		/// <param name="country">Country.</param>
		/// <param name="customerId">Customer identifier.</param>
		/// <param name="id">Identifier.</param>
		/// <param name="line1">Line1.</param>
		/// <param name="line2">Line2.</param>
		/// <param name="postalCode">Postal code.</param>
		/// <param name="state">State.</param>
		protected CustomerAddress(string city, string country, string customerId, string id, string line1, string line2, string postalCode, string state) : base(id) {
			// Fields that are not given default to "", never null. Country is the two-letter ISO
			// 3166-1 alpha-2 code.
			City = city;
			Country = country;
			CustomerId = customerId;
			Line1 = line1;
			Line2 = line2;
			PostalCode = postalCode;
			State = state;
		}
	}
}
