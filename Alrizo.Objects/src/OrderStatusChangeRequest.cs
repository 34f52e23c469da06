namespace Alrizo.Objects
{
    using Newtonsoft.Json;
    using System.ComponentModel;

    /// <summary>
    /// used to model request a that an OrderStatus be updated
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class OrderStatusChangeRequest : TableModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrderStatusChangeRequest" /> class.
        /// </summary>
        public OrderStatusChangeRequest() : this("", "", "", "", OrderStatusType.Unknown, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderStatusChangeRequest" /> class.
        /// </summary>
        public OrderStatusChangeRequest(OrderStatusType status)
            : this("", "", "", "", status, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderStatusChangeRequest" /> class.
        /// </summary>
        protected OrderStatusChangeRequest(string id, string message, string posUserID, string posUserName, OrderStatusType status, int waitTimeInMinutes)
            : base(id)
        {
            // AppKey and AppRef are not constructor parameters; the factory methods set them
            // through initializers.
            this.Message = message;
            this.PosUserId = posUserID;
            this.PosUserName = posUserName;
            this.Status = status;
            // 0 is the default wait time when none is given.
            this.WaitTimeInMinutes = waitTimeInMinutes;
        }

        /// <summary>
        /// Gets or sets the application key.
        /// </summary>
        /// <value>The application key.</value>
        [JsonProperty]
        [Description("")]
        [DisplayName("AppKey")]
        public string AppKey
        {
            // Not required here, unlike on the response, so a request can be serialized without
            // it.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the application reference.
        /// </summary>
        /// <value>The application reference.</value>
        [JsonProperty]
        [Description("")]
        [DisplayName("AppRef")]
        public string AppRef
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        [JsonProperty]
        [Description("This field is only used for rejections. It is descriptive text providing more detail about the rejection reason. This information may be included in logging and customer care tickets. Helpful information would be, for example, the ID of the menu item not found, or details on the price mismatch.")]
        [DisplayName("Message")]
        public string Message
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the reason code.
        /// </summary>
        /// <value>The reason code of a rejection; null when there is none.</value>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        [Description("This field is only used for rejections. The reason code for the rejection.")]
        [DisplayName("Reason")]
        public OrderStatusReasonCode? Reason
        {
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
        /// Gets or sets the status being requested
        /// </summary>
        /// <value>the status</value>
        [JsonProperty(Required = Required.Always)]
        [Description("The status being requested.")]
        [DisplayName("Requested Status")]
        public OrderStatusType Status
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the wait time in minutes.
        /// </summary>
        /// <value>The wait time in minutes.</value>
        [JsonProperty]
        [Description("This should represent the remaining wait time in minutes. If this is a pickup order, it is the number of minutes before the food is ready for pickup. If this is a delivery order, it is the estimated number of minutes until delivery to the diner. If it is a Grubhub Managed Delivery order, it the estimated number of minutes until the food is ready for pickup by the Grubhub delivery driver.")]
        [DisplayName("Wait Time In Minutes")]
        public int WaitTimeInMinutes
        {
            get;
            set;
        } 

        /// <summary>
        /// Gets or sets a value indicating whether [request sent].
        /// </summary>
        /// <value><c>true</c> if [request sent]; otherwise, <c>false</c>.</value>
        [DisplayName("Request sent")]
        [Description("Whether the request was sent to the third party.")]
        public bool RequestSent
        {
            // Not marked JsonProperty, so this local flag never appears in JSON and is false after
            // deserialization.
            get;
            set;
        }

        /// <summary>
        /// Creates the confirm status.
        /// </summary>
        /// <param name="appKey">The application key.</param>
        /// <param name="appRef">The application reference.</param>
        /// <param name="posUserID">The pos user identifier.</param>
        /// <param name="posUserName">Name of the pos user.</param>
        /// <returns>An <see cref="OrderStatusChangeRequest"/>.</returns>
        public static OrderStatusChangeRequest CreateConfirmStatus(string appKey, string appRef, string posUserID, string posUserName)
        {
            // A confirm request carries no message and leaves WaitTimeInMinutes at 0.
            return new OrderStatusChangeRequest(OrderStatusType.Confirmed)
                       {AppKey = appKey, AppRef = appRef, PosUserId = posUserID, PosUserName = posUserName};
        }

        /// <summary>
        /// Creates the reject status.
        /// </summary>
        /// <param name="appKey">The application key.</param>
        /// <param name="appRef">The application reference.</param>
        /// <param name="reason">The reason.</param>
        /// <param name="message">The message.</param>
        /// <param name="posUserID">The pos user identifier.</param>
        /// <param name="posUserName">Name of the pos user.</param>
        /// <returns>An <see cref="OrderStatusChangeRequest"/>.</returns>
        public static OrderStatusChangeRequest CreateRejectStatus(
            string appKey,
            string appRef,
            OrderStatusReasonCode reason,
            string message,
            string posUserID,
            string posUserName)
        {
            return new OrderStatusChangeRequest(OrderStatusType.Rejected)
                       {
                           AppKey = appKey,
                           AppRef = appRef,
                           Reason = reason,
                           Message = message,
                           PosUserId = posUserID,
                           PosUserName = posUserName
                       };
        }
    }
}
