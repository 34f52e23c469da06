using Newtonsoft.Json;

namespace Alrizo.Objects
{
    /// <summary>
    /// Data Object that Defines a Phone Number.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class PhoneInfo : MetaDataModel<PhoneInfo>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PhoneInfo"/> class.
        /// </summary>
        public PhoneInfo() : this("", PhoneType.Home, "", "")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PhoneInfo"/> class.
        /// </summary>
        /// <param name="id">Id of the phone.</param>
        /// <param name="phoneType">The type of phone number.</param>
        /// <param name="phoneNumber">The phone number.</param>
        public PhoneInfo(string id, PhoneType phoneType, string phoneNumber) : this(id, phoneType, phoneNumber, "")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PhoneInfo"/> class.
        /// </summary>
        /// <param name="id">Id of the phone.</param>
        /// <param name="phoneType">The type of phone number.</param>
        /// <param name="phoneNumber">The phone number.</param>
        /// <param name="extension">The extension for the phone number.</param>
        protected PhoneInfo(string id, PhoneType phoneType, string phoneNumber, string extension) : base(id)
        {
            // The parameterless constructor defaults to PhoneType.Home with an empty number. Both
            // short forms leave Extension as "", not null.
            PhoneType = phoneType;
            PhoneNumber = phoneNumber;
            Extension = extension;
        }

        /// <summary>
        /// Gets or sets a value indicating the phone extension.
        /// </summary>
        /// <value>The extension for the phone.</value>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Extension")]
        [System.ComponentModel.Description(@"The extension for the phone number")]
        public string Extension { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the applicable phone number.
        /// </summary>
        /// <value>The phone number.</value>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Phone Number")]
        [System.ComponentModel.Description(@"The phone number")]
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the the type of phone.
        /// </summary>
        /// <value>The type of phone number.</value>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Phone Type")]
        [System.ComponentModel.Description(@"The name of the type of phone number")]
        public PhoneType PhoneType { get; set; }
    }
}
