using System;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Alrizo.Objects
{
    /// <summary>
    /// Data Object that Defines a Employee.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Employee : MetaDataModel<Employee>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Employee"/> class.
        /// </summary>
        public Employee() : this("", "", "", "", DateTime.MinValue, new Address(), false, "", DateTime.MinValue, DateTime.MinValue, new List<EmployeeEmergencyContactInfo>(), new List<PhoneInfo>(), new List<EmployeeJob>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Employee"/> class.
        /// </summary>
        /// <param name="id">Id of the employee.</param>
        /// <param name="firstName">First name of the employee.</param>
        /// <param name="lastName">Last name of the employee.</param>
        /// <param name="birthdate">The birthdate of the employee.</param>
        /// <param name="isActive">Is the employee still employed.</param>
        public Employee(string id, string firstName, string lastName, DateTime birthdate, bool isActive)
            : this(id, firstName, "", lastName, birthdate, new Address(), isActive, "", DateTime.MinValue, DateTime.MinValue, new List<EmployeeEmergencyContactInfo>(), new List<PhoneInfo>(), new List<EmployeeJob>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Employee"/> class.
        /// </summary>
        /// <param name="id">Id of the employee.</param>
        /// <param name="firstName">First name of the employee.</param>
        /// <param name="middleName">Middle name of the employee.</param>
        /// <param name="lastName">Last name of the employee.</param>
        /// <param name="birthdate">The birthdate of the employee.</param>
        /// <param name="address">The address of the employee.</param>
        /// <param name="isActive">Is the employee still employed.</param>
        /// <param name="email">Email of the employee.</param>
        /// <param name="hireDate">The date the employee was hired.</param>
        /// <param name="reviewDate">The date the employee needs a review.</param>
        /// <param name="emergencyContact">Emergency Contact list.</param>
        /// <param name="phone">Phone list.</param>
        /// <param name="jobs">Jobs that the employee can perform.</param>
        protected Employee(
            string id,
            string firstName,
            string middleName,
            string lastName,
            DateTime birthdate,
            Address address,
            bool isActive,
            string email,
            DateTime hireDate,
            DateTime reviewDate,
            List<EmployeeEmergencyContactInfo> emergencyContact, List<PhoneInfo> phone,
            List<EmployeeJob> jobs
        ) : base(id)
        {
            // The short constructors pass DateTime.MinValue for hire and review dates, which acts
            // as "not set". They also pass empty lists and a new Address, so the Add methods and
            // SetAddress never hit a null collection on a constructed instance.
            FirstName = firstName;
            MiddleName = middleName;
            LastName = lastName;
            // Birthdate is a non-nullable DateTime. Required.AllowNull on it cannot make it null,
            // so a missing birthdate shows as DateTime.MinValue.
            Birthdate = birthdate;
            Address = address;
            IsActive = isActive;
            Email = email;
            HireDate = hireDate;
            ReviewDate = reviewDate;
            EmergencyContact = emergencyContact;
            Phone = phone;
            Jobs = jobs;
        }

        /// <summary>
        /// Gets or sets a value indicating the address of the employee.
        /// </summary>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Address")]
        [System.ComponentModel.Description(@"The address of the employee")]
        public Address Address { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the birthdate of the employee.
        /// </summary>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Birthdate")]
        [System.ComponentModel.Description(@"The birthdate of the employee")]
        public DateTime Birthdate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the email of the employee.
        /// </summary>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Email")]
        [System.ComponentModel.Description(@"The email address for the employee")]
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the emergency contact information for the employee.
        /// </summary>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Emergency Contact")]
        [System.ComponentModel.Description(@"The emergency contact information for an employee")]
        public List<EmployeeEmergencyContactInfo> EmergencyContact { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the first name of the employee.
        /// </summary>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"First Name")]
        [System.ComponentModel.Description(@"The first name of the employee")]
        public string FirstName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the date of the hire for the employee.
        /// </summary>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Hire Date")]
        [System.ComponentModel.Description(@"The date the employee was hired")]
        public DateTime HireDate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if the employee is still with the company.
        /// </summary>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Is Active")]
        [System.ComponentModel.Description(@"Is this employee active")]
        public bool IsActive { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the jobs for the employee.
        /// </summary>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Jobs")]
        [System.ComponentModel.Description(@"The list of jobs that an employee can work")]
        public List<EmployeeJob> Jobs { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the last name of the employee.
        /// </summary>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Last Name")]
        [System.ComponentModel.Description(@"The last name of the employee")]
        public string LastName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the middle name of the employee.
        /// </summary>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Middle Name")]
        [System.ComponentModel.Description(@"The middle name of the employee")]
        public string MiddleName { get; set; }

        /// <summary>
        /// Gets or sets the phone number information for an employee.
        /// </summary>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Phone")]
        [System.ComponentModel.Description(@"The phone numbers of the employee")]
        public List<PhoneInfo> Phone { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the date the employee needs a review.
        /// </summary>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Review Date")]
        [System.ComponentModel.Description(@"The date the employee has reviews")]
        public DateTime ReviewDate { get; set; }

        /// <summary>
        /// Adds the job to the list of jobs.
        /// </summary>
        /// <param name="id">Id of the Employee Job.</param>
        /// <param name="jobId">Id of the Job.</param>
        /// <returns>The employee job added.</returns>
        public EmployeeJob AddJob(string id, string jobId)
        {
            // AddJob does not check for duplicates. Calling it twice with the same jobId adds two
            // EmployeeJob entries.
            EmployeeJob job = null;
            job = new EmployeeJob(id, jobId);
            Jobs.Add(job);
            return job;
        }

        /// <summary>
        /// Adds the phone to the list of phone.
        /// </summary>
        /// <param name="id">Id of the Phone Info object.</param>
        /// <param name="type">The type of phone info.</param>
        /// <param name="phoneNumber">The phone number.</param>
        /// <returns>The phone number info added.</returns>
        public PhoneInfo AddPhone(string id, PhoneType type, string phoneNumber)
        {
            // Phone numbers are appended with no duplicate check. The returned object is the one
            // stored in the list, so changes made to it show up on the employee.
            var phoneInfo = new PhoneInfo(id, type, phoneNumber);
            Phone.Add(phoneInfo);
            return phoneInfo;
        }

        /// <summary>
        /// Adds to the emergency contact.
        /// </summary>
        /// <param name="id">Id of the Employee Emergency Contact Object.</param>
        /// <param name="firstName">The contacts first name.</param>
        /// <param name="lastName">The contacts last name.</param>
        /// <returns>The newly created emergency contact.</returns>
        public EmployeeEmergencyContactInfo AddEmergencyContact(string id, string firstName, string lastName)
        {
            // Reading Id here assigns the employee a Guid if it had none yet. The contact then
            // gets the same id the employee will serialize with. If the employee's Id changes
            // later, the contact's EmployeeId is not updated.
            var emergencyContact = new EmployeeEmergencyContactInfo(id, Id, firstName, lastName);
            EmergencyContact.Add(emergencyContact);
            return emergencyContact;
        }

        /// <summary>
        /// Sets the address.
        /// </summary>
        /// <param name="id">Id of the address.</param>
        /// <param name="line1">The line 1 of the address.</param>
        /// <param name="city">The city the employee is in.</param>
        /// <param name="state">The state that the employee is in.</param>
        /// <param name="postalCode">The postal code that the employee is in.</param>
        public void SetAddress(string id, string line1, string city, string state, string postalCode)
        {
            // The whole Address object is replaced. Fields not passed in, and any metadata on the
            // previous address, are dropped.
            Address = new Address(id, line1, city, state, postalCode);
        }
    }
}
