namespace Alrizo.Objects
{
    using Newtonsoft.Json;
    using System;
    using System.ComponentModel;

    /// <summary>
    /// The basic event metadata attributed to any asynchronous event.
    /// </summary>
    [JsonObject(MemberSerialization = MemberSerialization.OptOut)]
    public class Sync : JsonObject
    {
        #region Public Properties

        /// <summary>
        /// A optional end date that specifies the row added/updated upper bound for querying items. If this 
        /// property is omitted the implied value is get current utc date.
        /// </summary>
        [JsonProperty]
        public DateTime EndDate { get; set; }

        /// <summary>
        /// An optional key that defines the set of machines, users or companies querying the sync table 
        /// and whether the sync table should exist on a per-key basis.
        /// 
        /// If the sync resource needs to be regenerated, this key can be changed to force resyncing the table.
        /// </summary>
        [JsonProperty]
        public string Key { get; set; }

        /// <summary>
        /// A required name of the resource to sync.
        /// </summary>
        [JsonProperty(Required = Required.DisallowNull)]
        [DisplayName("Resource")]
        [Description("The name of the resource to sync")]
        public string Resource { get; set; }

        /// <summary>
        /// A optional date that specifies a row added/updated lower bound for querying items. If this property is
        /// omitted the implied value is the oldest item in the table.
        /// </summary>
        [JsonProperty]
        public DateTime StartDate { get; set; }

        #endregion Public Properties

        #region Class life cycle

        /// <summary>
        /// Initializes a new instance of the <see cref="Sync" /> class.
        /// </summary>
        public Sync() : this(DateTime.MinValue, string.Empty, string.Empty, DateTime.MinValue)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Sync" /> class.
        /// </summary>
        /// <param name="resource">The name of the resource to sync.</param>
        public Sync(string resource) : this(DateTime.MinValue, string.Empty, resource, DateTime.MinValue)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Sync" /> class.
        /// </summary>
        protected Sync(DateTime endDate, string key, string resource, DateTime startDate)
        {
            // DateTime.MinValue in either date stands for an omitted bound, as the property
            // comments describe; the properties are not nullable, so MinValue is the only way to
            // leave one out.
            EndDate = endDate;
            Key = key;
            Resource = resource;
            StartDate = startDate;
        }

        #endregion
    }
}
