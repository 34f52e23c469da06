/*
 * Defines the fixed value sets for orders, order status changes, payments, tips, phones, sales,
 * schedules and timecard segments that travel as JSON. Each enum carries Newtonsoft's
 * StringEnumConverter, so Json.NET writes and reads it as the string in its EnumMember attribute
 * rather than as a number. For example, OrderStatusType.PendingPaymentApproved is written as
 * "PENDING_PAYMENT_APPROVED". The numbers never reach the JSON, so a C# member can be renamed
 * without changing it, but the attribute strings must stay exactly as they are.
 */
using Newtonsoft.Json;

namespace Alrizo.Objects
{
    /// <summary>
    /// Order status type enum
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum OrderStatusType
    {
        /// <summary>
        /// Unknown is first, so it has value 0 and is what a non-nullable OrderStatusType field
        /// holds until a status is assigned.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "UNKNOWN")]
        Unknown,

        [System.Runtime.Serialization.EnumMember(Value = "NEW")]
        New,

        [System.Runtime.Serialization.EnumMember(Value = "PENDING")]
        Pending,

        /// <summary>
        /// The PENDING_ variants differ only by their suffix, and each needs its own exact string
        /// because the converter matches the whole text.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "PENDING_PAYMENT_APPROVED")]
        PendingPaymentApproved,

        [System.Runtime.Serialization.EnumMember(Value = "PENDING_PAYMENT_ACTION_REQUIRED")]
        PendingPaymentActionRequired,

        [System.Runtime.Serialization.EnumMember(Value = "PENDING_ITEM_ACTION_REQUIRED")]
        PendingItemActionRequired,

        [System.Runtime.Serialization.EnumMember(Value = "PENDING_DETAILS_ACTION_REQUIRED")]
        PendingDetailsActionRequired,

        [System.Runtime.Serialization.EnumMember(Value = "PENDING_ALL_ACTION_REQUIRED")]
        PendingAllActionRequired,

        [System.Runtime.Serialization.EnumMember(Value = "ANTICIPATED")]
        Anticipated,

        [System.Runtime.Serialization.EnumMember(Value = "READY_FOR_CONFIRMATION")]
        ReadyForConfirmation,

        [System.Runtime.Serialization.EnumMember(Value = "CONFIRMATION_PENDING")]
        ConfirmationPending,

        [System.Runtime.Serialization.EnumMember(Value = "CONFIRMED")]
        Confirmed,

        [System.Runtime.Serialization.EnumMember(Value = "ON_HOLD")]
        OnHold,

        [System.Runtime.Serialization.EnumMember(Value = "READY")]
        Ready,

        [System.Runtime.Serialization.EnumMember(Value = "READY_FOR_PICKUP")]
        ReadyForPickup,

        [System.Runtime.Serialization.EnumMember(Value = "OUT_FOR_DELIVERY")]
        OutForDelivery,

        [System.Runtime.Serialization.EnumMember(Value = "FULFILLED")]
        Fulfilled,

        [System.Runtime.Serialization.EnumMember(Value = "FULFILLMENT_PROBLEM")]
        FulfillmentProblem,

        [System.Runtime.Serialization.EnumMember(Value = "CLOSED")]
        Closed,

        [System.Runtime.Serialization.EnumMember(Value = "CANCELLED")]
        Cancelled,

        /// <summary>
        /// Rejected is last and has value 20. Adding a member after it keeps every earlier number,
        /// while inserting one in the middle shifts the numbers of all later members and changes
        /// any stored integer values.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "REJECTED")]
        Rejected
    }

    /// <summary>
    /// Order status reason code enum
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum OrderStatusReasonCode
    {
        /// <summary>
        /// This is the only member, so it is also the default: a non-nullable OrderStatusReasonCode
        /// left unset serializes as "INTERNAL_ERROR".
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "INTERNAL_ERROR")]
        InternalError
    }

    /// <summary>
    /// Who asked for an order status change
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum OrderStatusChangeRequestSource
    {
        /// <summary>
        /// Pos is first and thus value 0, the source a non-nullable change request field reports
        /// when it is never set.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "POS")]
        Pos,

        [System.Runtime.Serialization.EnumMember(Value = "SOLSAVO")]
        Solsavo
    }

    /// <summary>
    /// Order payment type enum
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum OrderPaymentType
    {
        /// <summary>
        /// As the single member, Unknown is both the only value that can be written and the
        /// default.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "UNKNOWN")]
        Unknown
    }

    /// <summary>
    /// Order tip type enum
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum OrderTipType
    {
        /// <summary>
        /// The member name is upper case here, unlike OrderPaymentType.Unknown, but the JSON string
        /// is "UNKNOWN" either way.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "UNKNOWN")]
        UNKNOWN
    }

    /// <summary>
    /// Phone type enum
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum PhoneType
    {
        /// <summary>
        /// Home is value 0, so an unset PhoneType field reads as Home rather than as missing.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "HOME")]
        Home,

        [System.Runtime.Serialization.EnumMember(Value = "WORK")]
        Work,

        [System.Runtime.Serialization.EnumMember(Value = "MOBILE")]
        Mobile
    }

    /// <summary>
    /// Sale type enum
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum SaleType
    {
        [System.Runtime.Serialization.EnumMember(Value = "SALE")]
        Sale,

        [System.Runtime.Serialization.EnumMember(Value = "RETURN")]
        Return,

        [System.Runtime.Serialization.EnumMember(Value = "VOID")]
        Void,

        /// <summary>
        /// OrderComplete sits beside the Sale, Return and Void kinds as a fourth SaleType value
        /// with its own string.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "ORDER_COMPLETE")]
        OrderComplete
    }

    /// <summary>
    /// Sale payment tender type enum
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum SalePaymentTenderType
    {
        [System.Runtime.Serialization.EnumMember(Value = "CASH")]
        Cash,

        [System.Runtime.Serialization.EnumMember(Value = "CREDIT")]
        Credit,

        [System.Runtime.Serialization.EnumMember(Value = "GIFT")]
        Gift,

        [System.Runtime.Serialization.EnumMember(Value = "OTHER")]
        Other
    }

    /// <summary>
    /// Sale tip type enum
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum SaleTipType
    {
        [System.Runtime.Serialization.EnumMember(Value = "CASH")]
        Cash,

        [System.Runtime.Serialization.EnumMember(Value = "SALES_PERSON")]
        SalesPerson,

        /// <summary>
        /// SaleTipType and SalePaymentTenderType share the "CASH" and "OTHER" strings but are
        /// separate types, and a cast between them maps by number. For example, SaleTipType.Other
        /// has value 2 and becomes SalePaymentTenderType.Gift.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "OTHER")]
        Other
    }

    /// <summary>
    /// Schedule type enum
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum ScheduleType
    {
        [System.Runtime.Serialization.EnumMember(Value = "DAILY")]
        Daily,

        [System.Runtime.Serialization.EnumMember(Value = "WEEKLY")]
        Weekly,

        [System.Runtime.Serialization.EnumMember(Value = "MONTHLY")]
        Monthly,

        /// <summary>
        /// Specific is value 3, after the three repeating schedule kinds.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "SPECIFIC")]
        Specific
    }

    /// <summary>
    /// Timecard segment type enum
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum TimecardSegmentType
    {
        [System.Runtime.Serialization.EnumMember(Value = "REGULAR")]
        Regular,

        /// <summary>
        /// PhoneType also uses "WORK"; which enum a JSON value becomes depends only on the type of
        /// the target property.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "WORK")]
        Work,

        [System.Runtime.Serialization.EnumMember(Value = "BREAK")]
        Break
    }
}
