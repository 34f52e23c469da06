namespace Alrizo.Objects
{
    using Newtonsoft.Json;
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Order setting for an Order
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class OrderSetting : TableModel, IEquatable<OrderSetting>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrderSetting" /> class.
        /// </summary>
        public OrderSetting()
            : base("")
        {
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Name")]
        [Description("The name of the setting.")]
        public string Name
        {
            // Equality and hashing use only Name, so Name must be set before a setting goes into a
            // set or dictionary, or a null reference is thrown.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Type")]
        [Description("The type of the object described in this metadata.")]
        public MetadataType Type
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Value")]
        [Description("The value of the setting.")]
        public string Value
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the order id.
        /// </summary>
        /// <value>The order id</value>
        [JsonProperty]
        [DisplayName("Order ID")]
        [Description("The unique id for the Order.")]
        public string OrderId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the order.
        /// </summary>
        /// <value>The order</value>
        public virtual Order Order
        {
            get;
            set;
        }

        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns><c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            // Non-OrderSetting objects become null through "as" and compare as unequal.
            return obj != null && this.Equals(obj as OrderSetting);
        }

        /// <summary>
        /// Determines whether the specified <see cref="OrderSetting" />, is equal to this instance.
        /// </summary>
        /// <param name="other">The <see cref="OrderSetting" /> to compare with this instance.</param>
        /// <returns><c>true</c> if the specified <see cref="OrderSetting" /> is equal to this instance; otherwise, <c>false</c>.</returns>
        public bool Equals(OrderSetting other)
        {
            // Comparison is ordinal and case-sensitive; Type, Value and OrderId are ignored, so
            // two settings with the same name but different values count as equal.
            return other != null && this.Name.Equals(other.Name);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. </returns>
        public override int GetHashCode()
        {
            // Matches Equals by hashing only Name; changing Name while the setting is in a hashed
            // collection makes it unreachable there.
            return this.Name.GetHashCode();
        }
    }
}
