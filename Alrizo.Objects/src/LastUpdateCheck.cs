namespace Alrizo.Objects
{
    using Newtonsoft.Json;
    using System;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// This table exists only to check for updates for various
    /// tables in query parameters that query for a changed list
    /// of actively changed tables.
    /// </summary>
    [JsonObject(MemberSerialization = MemberSerialization.OptOut)]
    public class LastUpdateCheck : TableModel
    {
        #region Properties

        /// <summary>
        /// Gets or sets the last order table update.
        /// </summary>
        [JsonProperty(Required = Required.DisallowNull)]
        public DateTime OrderTable { get; set; }
        #endregion Properties

        #region Life cycle

        /// <summary>
        /// Initializes a new instance of the <see cref="LastUpdateCheck" /> class.
        /// </summary>
        public LastUpdateCheck() :
            this(DateTime.MinValue)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LastUpdateCheck" /> class.
        /// </summary>
        protected LastUpdateCheck(DateTime order) : base(Guid.NewGuid().ToString())
        {
            OrderTable = order;
        }
        #endregion Life cycle
    }
}
