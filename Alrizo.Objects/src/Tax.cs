/*
 * Models a named tax rate as a JSON-serializable object with an active flag, an integer percentage
 * and whether the tax is included in item prices. Equality and hashing use Name rather than the id
 * passed to the base.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Alrizo.Objects
{
    [JsonObject(MemberSerialization.OptIn)]
    public class Tax : MetaDataModel<Tax>, IEquatable<Tax>
    {
        #region Properties

        /// <summary>
        /// Every property in this class uses Required.Always, so JSON missing any of them fails to
        /// deserialize.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Active")]
        [Description("Whether or not the tax is active.")]
        public bool Active { get; set; }

		[JsonProperty(Required = Required.Always)]
		[DisplayName("Name")]
		[Description("The name of the tax")]
		public String Name { get; set; }

		[JsonProperty(Required = Required.Always)]
		[DisplayName("TaxPercent")]
		[Description("The tax percentage out to 4 decimal places")]
		public Int32 TaxPercent { get; set; }

		[JsonProperty(Required = Required.Always)]
		[DisplayName("IsVat")]
		[Description("Is this tax included in the item price?")]
		public Boolean IsVat { get; set; }

		#endregion Properties

		#region Constructors

		/// <summary>
		/// Builds an inactive, price-exclusive tax with empty id and name and a zero percent.
		/// </summary>
		public Tax()
            : this(false, String.Empty, String.Empty, 0, false)
        { }

		public Tax(bool active, String id, String name, Int32 taxPercent, Boolean isVat)
			: base(id)
		{
			Active = active;
			Name = name;
			TaxPercent = taxPercent;
			IsVat = isVat;
		}

        #endregion Constructors

        #region Methods

        public bool Equals(Tax tax)
        {
            // String.Equals here is ordinal and case-sensitive, so taxes with different ids but
            // identical names count as equal.
            return tax != null && Name.Equals(tax.Name);
        }

        public override bool Equals(Object obj)
        {
            return Equals(obj as Tax);
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }

        #endregion Methods
    }
}
