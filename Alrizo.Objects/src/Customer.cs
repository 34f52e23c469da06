using System.Collections.Generic;
using Newtonsoft.Json;
using System.ComponentModel;

namespace Alrizo.Objects
{
	/// <summary>
	/// Represents a simple customer class.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class Customer : MetaDataModel<Customer>
	{
		/// <summary>
		/// Gets or sets the list of customer addresses.
		/// </summary>
		/// <value>The addresses.</value>
		[JsonProperty]
		[DisplayName("Addresses")]
		[Description("List of customer addresses.")]
		public List<CustomerAddress> Addresses { get; set; }
		/// <summary>
		/// Gets or sets the list of email addresses.
		/// </summary>
		/// <value>The emails.</value>
		[JsonProperty]
		[DisplayName("Emails")]
		[Description("List of customer email addresses.")]
		public List<CustomerEmail> Emails { get; set; }
		/// <summary>
		/// Gets or sets the first name.
		/// </summary>
		/// <value>The first name.</value>
		[JsonProperty(Required = Required.Always)]
		[DisplayName("First Name")]
		[Description("The first name of the customer")]
		public string FirstName { get; set; }
		/// <summary>
		/// Gets or sets the last name.
		/// </summary>
		/// <value>The last name.</value>
		[JsonProperty]
		[DisplayName("Last Name")]
		[Description("The last name of the customer")]
		public string LastName { get; set; }
		/// <summary>
		/// Gets or sets the list of phone numbers.
		/// </summary>
		/// <value>The phones.</value>
		[JsonProperty]
		[DisplayName("Phones")]
		[Description("List of customer phone numbers.")]
		public List<PhoneInfo> Phones { get; set; }
		/// <summary>Default constructor</summary>
		public Customer() : this(new List<CustomerAddress>(), new List<CustomerEmail>(), "", "", "", new List<PhoneInfo>()) { }
		/// <summary>Parameterized constructor.</summary>
		/// <param name="firstName">First name.</param>
		/// <param name="id">Identifier.</param>
		public Customer(string firstName, string id) : this(new List<CustomerAddress>(), new List<CustomerEmail>(), firstName, id, "", new List<PhoneInfo>()) { }
		/// <summary>Protected parameterized constructor.</summary>
		/// <param name="addresses">Addresses.</param>
		/// <param name="emails">Emails.</param>
		/// <param name="firstName">First name.</param>
		/// <param name="id">Identifier.</param>
		/// <param name="lastName">Last name.</param>
		/// <param name="phones">Phones.</param>
		protected Customer(List<CustomerAddress> addresses, List<CustomerEmail> emails, string firstName, string id, string lastName, List<PhoneInfo> phones) : base(id) {
			// Every public constructor supplies new empty lists, so the Add methods never hit a
			// null list unless a subclass or caller replaces one.
			Addresses = addresses;
			Emails = emails;
			FirstName = firstName;
			LastName = lastName;
			Phones = phones;
		}
		/// <summary>Creates and return a customer address.</summary>
		/// <returns>The added address.</returns>
		/// <param name="id">The address id</param>
		/// <param name="line1">The first line of the address.</param>
		public CustomerAddress AddAddress(string id, string line1) {
			// The address takes this customer's current Id as its CustomerId. If the Id changes
			// later, addresses added earlier keep the old value.
			var address = new CustomerAddress(Id, id, line1);
			AddAddress(address);
			return address;
		}
		/// <summary>Adds a customer address.</summary>
		/// <param name="address">The address to add.</param>
		public void AddAddress(CustomerAddress address) { Addresses.Add(address); }
		/// <summary>Creates and return an email address.</summary>
		/// <returns>The added email.</returns>
		/// <param name="id">The email id.</param>
		/// <param name="email">The email address.</param>
		public CustomerEmail AddEmail(string id, string email) {
			// The arguments are reordered here because CustomerEmail's constructor takes
			// customerId, email, id, while this method takes id first.
			var customerEmail = new CustomerEmail(Id, email, id);
			AddEmail(customerEmail);
			return customerEmail;
		}
		/// <summary>Adds an email address.</summary>
		/// <param name="email">The email address to add.</param>
		public void AddEmail(CustomerEmail email) { Emails.Add(email); }
		/// <summary>Creates and returns a phone number.</summary>
		/// <returns>The added phone number.</returns>
		/// <param name="id">The phone number id.</param>
		/// <param name="phoneType">The type of phone (work, home, cell, etc).</param>
		/// <param name="phoneNumber">The phone number with any formatting.</param>
		public PhoneInfo AddPhone(string id, PhoneType phoneType, string phoneNumber) {
			// Unlike addresses and emails, a phone is not given this customer's Id.
			var phone = new PhoneInfo(id, phoneType, phoneNumber);
			AddPhone(phone);
			return phone;
		}
		/// <summary>Adds a phone number.</summary>
		/// <param name="phone">Phone.</param>
		public void AddPhone(PhoneInfo phone) { Phones.Add(phone); }
	}
}
