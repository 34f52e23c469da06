namespace Alrizo.Objects {
    using System.ComponentModel;

    using Newtonsoft.Json;

    /// <summary>
    /// Defines an <see cref="SupplementalFee" />.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class SupplementalFeeItem : MetaDataModel<SupplementalFeeItem> {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [JsonProperty]
        [DisplayName("Name")]
        [Description("Name of Supplmental Fee.")]
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the amount.
        /// </summary>
        /// <value>The amount.</value>
        [JsonProperty]
        [DisplayName("Amount")]
        [Description("Supplemental Fee Amount.")]
        public float Amount { get; set; }
        /// <summary>Public Contructor</summary>
        public SupplementalFeeItem() : this("", 0) { }
        /// <summary>Protected parameterized constructor.</summary>
        /// <param name="name">Name.</param>
        /// <param name="amount">Amount.</param>
        protected SupplementalFeeItem(string name, int amount) {
            // The constructor takes an int amount, which is widened to float, so fractional
            // amounts can only be set through the property. Float can also round decimal
            // fractions.
            Name = name;
            Amount = amount;
        }
    }
}
