namespace Alrizo.Objects
{
    using Newtonsoft.Json;
    using System;
    using System.ComponentModel;

    /// <summary>
    /// The third party response to an order status change request
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class OrderStatusChangeResponse : TableModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrderStatusChangeResponse" /> class.
        /// </summary>
        public OrderStatusChangeResponse()
            : this("")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderStatusChangeResponse" /> class.
        /// </summary>
        public OrderStatusChangeResponse(string id)
            : base(id)
        {
        }

        /// <summary>
        /// Gets or sets the application key.
        /// </summary>
        /// <value>The application key.</value>
        [JsonProperty(Required = Required.Always)]
        [Description("The application key.")]
        [DisplayName("App Key")]
        public string AppKey
        {
            // Required.Always makes deserialization fail when the third party omits AppKey,
            // AppRef, RequestId or Success.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the application reference.
        /// </summary>
        /// <value>The application reference.</value>
        [JsonProperty(Required = Required.Always)]
        [Description("The third-party unique inditifier for the order.")]
        [DisplayName("App Ref")]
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
        [Description("The message coming back from the third party regarding the status change request.")]
        [DisplayName("Message")]
        public string Message
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the request identifier.
        /// </summary>
        /// <value>The request identifier.</value>
        [JsonProperty(Required = Required.Always)]
        [Description("The id of the OrderStatusChangeRequest to which this response corresponds.")]
        [DisplayName("Request Id")]
        public string RequestId
        {
            // Links the response back to the Id of the matching OrderStatusChangeRequest.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="OrderStatusChangeResponse" /> is success.
        /// </summary>
        /// <value><c>true</c> if success; otherwise, <c>false</c>.</value>
        [JsonProperty(Required = Required.Always)]
        [Description("Whether or not the status change was successful.")]
        [DisplayName("Success")]
        public bool Success
        {
            // Defaults to false, so a response that nobody marks successful reads as a failure.
            get;
            set;
        }

        /// <summary>
        /// Sets the error.
        /// </summary>
        /// <param name="format">The <see cref="string.Format(System.String, System.Object[])" /> format string.</param>
        /// <param name="args">The <see cref="string.Format(System.String, System.Object[])" /> args.</param>
        public void SetError(string format, params object[] args)
        {
            // string.Format throws FormatException when the format has more placeholders than
            // args, and ArgumentNullException on a null format; example: ("Order {0} not found",
            // "A1") gives "Order A1 not found".
            this.Message = string.Format(format, args);
            // Set after the message so a throwing format leaves Success unchanged.
            this.Success = false;
        }
    }
}
