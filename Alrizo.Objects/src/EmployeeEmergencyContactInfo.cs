using System.Collections.Generic;

using Newtonsoft.Json;

namespace Alrizo.Objects
{
    /// <summary>
    /// Data Object that Defines a Employee Emergency Contact info.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class EmployeeEmergencyContactInfo : MetaDataModel<EmployeeEmergencyContactInfo>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeeEmergencyContactInfo"/> class.
        /// </summary>
        public EmployeeEmergencyContactInfo() : this("", "", "", "", "", new Address(), new List<PhoneInfo>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeeEmergencyContactInfo"/> class.
        /// </summary>
        /// <param name="id">Id of the EmployeeEmergencyContactInfo.</param>
        /// <param name="employeeId">Id of the parent Employee.</param>
        /// <param name="firstName">First name of the employee.</param>
        /// <param name="lastName">Last name of the employee.</param>
        public EmployeeEmergencyContactInfo(string id, string employeeId, string firstName, string lastName)
            : this(id, employeeId, firstName, "", lastName, new Address(), new List<PhoneInfo>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeeEmergencyContactInfo"/> class.
        /// </summary>
        /// <param name="id">Id of the EmployeeEmergencyContactInfo.</param>
        /// <param name="employeeId">Id of the parent Employee.</param>
        /// <param name="firstName">First name of the employee.</param>
        /// <param name="middleName">Middle name of the employee.</param>
        /// <param name="lastName">Last name of the employee.</param>
        /// <param name="address">Address of the employee.</param>
        /// <param name="phone">Phone list.</param>
        protected EmployeeEmergencyContactInfo(string id, string employeeId, string firstName, string middleName, string lastName, Address address, List<PhoneInfo> phone) : base(id)
        {
            // The short constructors pass "" for the middle name, a new Address and an empty phone
            // list. AddPhone can therefore append straight away on a constructed instance.
            EmployeeId = employeeId;
            FirstName = firstName;
            MiddleName = middleName;
            LastName = lastName;
            Address = address;
            Phone = phone;
        }

        /// <summary>
        /// Gets or sets a value indicating the address of the employee.
        /// </summary>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Address")]
        [System.ComponentModel.Description(@"The address of the emergency contact")]
        public Address Address { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the employee id belonging to the Employee.
        /// </summary>
        /// <value>The employee id for the Employee.</value>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Employee ID")]
        [System.ComponentModel.Description(@"The employee id of the parent")]
        public string EmployeeId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the first name of the employee.
        /// </summary>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"First Name")]
        [System.ComponentModel.Description(@"The first name of the emergency contact")]
        public string FirstName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the last name of the employee.
        /// </summary>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Last Name")]
        [System.ComponentModel.Description(@"The last name of the emergency contact")]
        public string LastName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the middle name of the employee.
        /// </summary>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Middle Name")]
        [System.ComponentModel.Description(@"The middle name of the emergency contact")]
        public string MiddleName { get; set; }

        /// <summary>
        /// Gets or sets the phone number information for an employee.
        /// </summary>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Phone")]
        [System.ComponentModel.Description(@"The phone numbers for the emergency contact")]
        public List<PhoneInfo> Phone { get; set; }

        /// <summary>
        /// Adds a phone number to the list phone numbers.
        /// </summary>
        /// <param name="id">Phone number id.</param>
        /// <param name="type">The type of phone number.</param>
        /// <param name="phoneNumber">The phone number.</param>
        /// <returns>The added phone and reference id.</returns>
        public PhoneInfo AddPhone(string id, PhoneType type, string phoneNumber)
        {
            // The phone is appended with no duplicate check. The same number added twice gives two
            // entries with separate ids.
            var phoneInfo = new PhoneInfo(id, type, phoneNumber);

            Phone.Add(phoneInfo);

            return phoneInfo;
        }
    }
}
