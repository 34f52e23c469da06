namespace Alrizo.Objects
{
    using Newtonsoft.Json;
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Represents a status change for an Order
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class OrderStatusHistoryItem : TableModel, IEquatable<OrderStatusHistoryItem>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrderStatusHistoryItem" /> class.
        /// </summary>
        public OrderStatusHistoryItem() : this(DateTime.MinValue, "", OrderStatusType.Unknown, "", OrderStatusChangeRequestSource.Pos)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderStatusHistoryItem" /> class.
        /// </summary>
        /// <param name="status">The status.</param>
        public OrderStatusHistoryItem(OrderStatusType status)
            : this(DateTime.MinValue, "", status, "", OrderStatusChangeRequestSource.Pos)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderStatusHistoryItem" /> class.
        /// </summary>
        /// <param name="createdAt">The time of the status change.</param>
        /// <param name="id">The identifier.</param>
        /// <param name="status">The status.</param>
        /// <param name="source">The source of the status change.</param>
        public OrderStatusHistoryItem(DateTime createdAt, string id, OrderStatusType status, OrderStatusChangeRequestSource source)
            : this(createdAt, id, status, "", source)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderStatusHistoryItem" /> class.
        /// </summary>
        protected OrderStatusHistoryItem(DateTime createdAt, string id, OrderStatusType status, string reason, OrderStatusChangeRequestSource source)
            : base(id)
        {
            // The default constructors use DateTime.MinValue for "time not set" and Pos as the
            // source.
            this.CreatedAt = createdAt;
            this.Status = status;
            this.Reason = reason;
            this.Source = source;
        }

        /// <summary>
        /// Gets or sets the created at.
        /// </summary>
        /// <value>The created at.</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Created At")]
        [Description("The time this status changed.")]
        public DateTime CreatedAt
        {
            // Required.Always still accepts DateTime.MinValue, so an unset time is not caught on
            // serialization.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the order id.
        /// </summary>
        /// <value>The order id</value>
        [JsonProperty]
        [DisplayName("Order ID")]
        [Description("The unique identifier for the Order.")]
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
            // Not serialized; OrderId is the JSON link to the order.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the pos user ID.
        /// </summary>
        /// <value>The pos user ID.</value>
        [JsonProperty]
        [Description("The user ID of the POS user who made this request.")]
        [DisplayName("POS User ID")]
        public string PosUserId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name of the pos user.
        /// </summary>
        /// <value>The name of the pos user.</value>
        [JsonProperty]
        [Description("The name of the POS user who made this request.")]
        [DisplayName("POS User Name")]
        public string PosUserName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Order Status")]
        [Description("The status to which the Order changed.")]
        public OrderStatusType Status
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the reason.
        /// </summary>
        /// <value>The reason.</value>
        [JsonProperty]
        [DisplayName("Reason")]
        [Description("The reason for the status change.")]
        public string Reason
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>The source.</value>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Source")]
        [Description("The source of the status change.")]
        public OrderStatusChangeRequestSource Source
        {
            // Required.Always, yet the default constructor picks Pos, so every item has a source
            // even if none was supplied.
            get;
            set;
        }

        /// <summary>
        /// Copies the specified other.
        /// </summary>
        /// <param name="other">The other.</param>
        public void Copy(OrderStatusHistoryItem other)
        {
            // A null argument leaves this item unchanged instead of throwing.
            if (null != other)
            {
                // Status, Id, OrderId and the POS user fields are not copied, so this refreshes an
                // existing entry for the same status rather than cloning it.
                this.CreatedAt = other.CreatedAt;
                this.Reason = other.Reason;
                this.Source = other.Source;
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="OrderStatusHistoryItem" />, is equal to this instance.
        /// </summary>
        /// <param name="other">The <see cref="OrderStatusHistoryItem" /> to compare with this instance.</param>
        /// <returns><c>true</c> if the specified <see cref="OrderStatusHistoryItem" /> is equal to this instance; otherwise, <c>false</c>.</returns>
        public bool Equals(OrderStatusHistoryItem other)
        {
            if (null != other)
            {
                // Items with the same status are equal whatever their time or source, so a history
                // set holds at most one entry per status.
                return this.Status.Equals(other.Status);
            }

            return false;
        }

        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns><c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            // Non-history objects become null through "as" and compare as unequal.
            return obj != null && this.Equals(obj as OrderStatusHistoryItem);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. </returns>
        public override int GetHashCode()
        {
            // Hashes on Status alone to stay consistent with Equals.
            return this.Status.GetHashCode();
        }
    }
}
