using Newtonsoft.Json;

namespace Alrizo.Objects
{
    /// <summary>
    /// Base class for data models that are stored as table rows
    /// </summary>
    public class TableModel : DataModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TableModel" /> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        protected TableModel(string id)
            : base(id)
        {
        }
    }

    /// <summary>
    /// Cash transaction type enum
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum CashTransactionType
    {
        /// <summary>
        /// The StringEnumConverter writes and reads the EnumMember value, so renaming a C# member
        /// is safe but changing a Value string breaks existing JSON.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "CASH_IN")]
        CashIn,

        [System.Runtime.Serialization.EnumMember(Value = "CASH_OUT")]
        CashOut,

        [System.Runtime.Serialization.EnumMember(Value = "CASH_RECEIVED")]
        CashReceived,

        [System.Runtime.Serialization.EnumMember(Value = "CHANGE")]
        Change,

        [System.Runtime.Serialization.EnumMember(Value = "CASH_TIPS")]
        CashTips,

        [System.Runtime.Serialization.EnumMember(Value = "TIP_REDUCTION")]
        TipReduction,

        [System.Runtime.Serialization.EnumMember(Value = "STARTING_CASH")]
        StartingCash,

        [System.Runtime.Serialization.EnumMember(Value = "SAFE_DROP")]
        SafeDrop,

        [System.Runtime.Serialization.EnumMember(Value = "CASH_COUNTED")]
        CashCounted
    }

    /// <summary>
    /// Check payment type enum
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum CheckPaymentType
    {
        [System.Runtime.Serialization.EnumMember(Value = "CREDIT")]
        Credit,

        /// <summary>
        /// The wire strings are upper case; values read from JSON are matched against them.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "CASH")] 
        Cash,

        [System.Runtime.Serialization.EnumMember(Value = "GIFT")] 
        Gift,

        [System.Runtime.Serialization.EnumMember(Value = "CHECK")] 
        Check,

        [System.Runtime.Serialization.EnumMember(Value = "OTHER")] 
        Other
    }

    /// <summary>
    /// Check status type enum
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum CheckStatusType
    {
        [System.Runtime.Serialization.EnumMember(Value = "OPEN")] 
        Open,

        [System.Runtime.Serialization.EnumMember(Value = "CLOSED")] 
        Closed,

        /// <summary>
        /// All is only a filter value, not a state a single check can be in.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "ALL")] 
        All
    }

    /// <summary>
    /// Identifies how the order was confirmed.
    /// The POS typically automatically confirms orders.
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum ConfirmationFlow
    {
        /// <summary>
        /// Operational comes first, so an unset ConfirmationFlow field defaults to it.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "OPERATIONAL")] 
        Operational,

        [System.Runtime.Serialization.EnumMember(Value = "AUTO")] 
        Auto,

        [System.Runtime.Serialization.EnumMember(Value = "MANUAL")] 
        Manual
    }

    /// <summary>
    /// Identifies how the order was fulfilled.
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum FulfillmentFlow
    {
        /// <summary>
        /// Operational comes first, so an unset FulfillmentFlow field defaults to it.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "OPERATIONAL")] 
        Operational,

        [System.Runtime.Serialization.EnumMember(Value = "ETA")] 
        ETA,

        [System.Runtime.Serialization.EnumMember(Value = "MANUAL")] 
        Manual
    }

    /// <summary>
    /// Enum for possible types of an Order setting
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum MetadataType
    {
        /// <summary>
        /// Setting values are always stored as strings; this type says how OrderSetting.Value is to
        /// be parsed.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "STRING")]
        String,

        [System.Runtime.Serialization.EnumMember(Value = "NUMBER")] 
        Number,

        [System.Runtime.Serialization.EnumMember(Value = "BOOLEAN")]
        Boolean,

        [System.Runtime.Serialization.EnumMember(Value = "DATETIME")]
        DateTime,

        /// <summary>
        /// Reordering or inserting members changes the numbers stored wherever the enum is kept as
        /// an integer rather than as its JSON string.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "DECIMAL")]
        Decimal,
    }

    /// <summary>
    /// Order Card Type enum
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum OrderCardType
    {
        /// <summary>
        /// The codes are kept exactly as the wire uses them; AX is the first member, so an unset
        /// OrderCardType reads as AX.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "AX")] 
        AX,

        [System.Runtime.Serialization.EnumMember(Value = "AP")] 
        AP,

        [System.Runtime.Serialization.EnumMember(Value = "BC")] 
        BC,

        [System.Runtime.Serialization.EnumMember(Value = "CI")] 
        CI,

        [System.Runtime.Serialization.EnumMember(Value = "DB")] 
        DB,

        [System.Runtime.Serialization.EnumMember(Value = "GC")] 
        GC,

        [System.Runtime.Serialization.EnumMember(Value = "JC")] 
        JC,

        [System.Runtime.Serialization.EnumMember(Value = "MC")] 
        MC,

        [System.Runtime.Serialization.EnumMember(Value = "NS")] 
        NS,

        [System.Runtime.Serialization.EnumMember(Value = "PL")] 
        PL,

        [System.Runtime.Serialization.EnumMember(Value = "SC")] 
        SC,

        [System.Runtime.Serialization.EnumMember(Value = "VS")] 
        VS,

        [System.Runtime.Serialization.EnumMember(Value = "WP")] 
        WP,

        [System.Runtime.Serialization.EnumMember(Value = "YC")] 
        YC
    }

    /// <summary>
    /// enum for valid order fulfillment types
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum OrderFulfillmentType
    {
        /// <summary>
        /// An unknown order type
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "UNKNOWN")]
        Unknown,

        /// <summary>
        /// Value indicating that the order is a delivery order
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "DELIVERY")]
        Delivery,

        /// <summary>
        /// Value indicating that the order is a pickup order
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "PICKUP")]
        Pickup,

        /// <summary>
        /// Value indicating that the order is a dine in order
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "DINE_IN")]
        DineIn
    }
}
