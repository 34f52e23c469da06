namespace Alrizo.Objects
{
	using Newtonsoft.Json;
	using System;
	using System.ComponentModel;
	using System.ComponentModel.DataAnnotations;

	/// <summary>
	/// The tips record associated to an employee timecard.
	/// </summary>
	[JsonObject(MemberSerialization = MemberSerialization.OptOut)]
	public class TimecardTips : MetaDataModel<TimecardTips>
	{
		/// <summary>
		/// Gets or sets the total adjusted tips with US cents precision for this timecard.
		/// </summary>
		[JsonProperty]
		[DisplayName("Adjusted Tips")]
		[Description("The total adjusted tips during this timecard in US cents")]
		public int AdjustedTips { get; set; }

		/// <summary>
		/// Gets or sets the cash tips with US cents precision for this timecard.
		/// </summary>
		[JsonProperty]
		[DisplayName("Cash Tips")]
		[Description("The total cash tips during this timecard in US cents")]
		public int CashTips { get; set; }

		/// <summary>
		/// Gets or sets the credit tips with US cents precision for this timecard.
		/// </summary>
		[JsonProperty]
		[DisplayName("Credit Tips")]
		[Description("The total credit tips during this timecard in US cents")]
		public int CreditTips { get; set; }

		/// <summary>
		/// Gets or sets the timecard parent id.
		/// </summary>
		[JsonProperty(Required = Required.DisallowNull)]
		[DisplayName("Timecard ID")]
		[Description("The id of the parent")]
		public string TimecardId { get; set; }

		/// <summary>
		/// Gets or sets the total tips with US cents precision for this timecard.
		/// </summary>
		[JsonProperty]
		[DisplayName("Total Tips")]
		[Description("The total tips during this timecard in US cents")]
		public int TotalTips { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="TimecardTips" /> class.
		/// </summary>
		public TimecardTips() :
			this(String.Empty, String.Empty, 0, 0, 0, 0)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="TimecardTips" /> class.
		/// </summary>
		public TimecardTips(string id, string timecardId) :
			this(id, timecardId, 0, 0, 0, 0)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="TimecardTips" /> class.
		/// </summary>
		protected TimecardTips(
			string id,
			string timecardId,
			int cashTips,
			int creditTips,
			int adjustedTips,
			int totalTips) : base(id)
		{
			// The parameter order is cash, credit, adjusted, total, but the assignments run in a
			// different order, so callers of this constructor must pass by position, not by the
			// order of the properties.
			AdjustedTips = adjustedTips;
			CashTips = cashTips;
			CreditTips = creditTips;
			TimecardId = timecardId;
			// TotalTips is stored as given and is never summed from the cash and credit values, so
			// the two can disagree.
			TotalTips = totalTips;
		}
	}
}
