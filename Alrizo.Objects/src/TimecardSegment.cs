namespace Alrizo.Objects
{
    using Newtonsoft.Json;
    using System;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;

	/// <summary>
	/// A segment of an employee timecard.
	/// </summary>
	[JsonObject(MemberSerialization = MemberSerialization.OptOut)]
	public class TimecardSegment : MetaDataModel<TimecardSegment>
	{
		/// <summary>
		/// Gets or sets the duration of the segment in seconds.
		/// </summary>
		[JsonProperty(Required = Required.DisallowNull)]
		[DisplayName("Duration")]
		[Description("The duration of the segment in seconds")]
		public int Duration { get; set; }

		/// <summary>
		/// Gets or sets the total pay for this segment in US cents.
		/// </summary>
		[JsonProperty(Required = Required.DisallowNull)]
		[DisplayName("Pay")]
		[Description("The total pay for this segment in US cents")]
		public int Pay { get; set; }

		/// <summary>
		/// Gets or sets the rate of this segment in US cents.
		/// </summary>
		[JsonProperty(Required = Required.DisallowNull)]
		[DisplayName("Rate")]
		[Description("The hourly rate for this segment in US cents")]
		public int Rate { get; set; }

		/// <summary>
		/// Gets or sets the timecard parent Id of this segment.
		/// </summary>
		[JsonProperty(Required = Required.DisallowNull)]
		[DisplayName("Timecard ID")]
		[Description("The id of the parent")]
		public string TimecardId { get; set; }

		/// <summary>
		/// Gets or sets the type of this segment.
		/// </summary>
		[JsonProperty(Required = Required.DisallowNull)]
		[DisplayName("Type")]
		[Description("The type of the segment")]
		public TimecardSegmentType Type { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="TimecardSegment" /> class.
		/// </summary>
		public TimecardSegment() :
			this(string.Empty, string.Empty, TimecardSegmentType.Regular, 0, 0, 0)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="TimecardSegment" /> class.
		/// </summary>
		public TimecardSegment(
			string id,
			string timecardId,
			TimecardSegmentType type,
			int duration,
			int rate,
			int pay) : base(id)
		{
			// Only the id goes to the base; every other field is set here, so the parameterless
			// constructor leaves empty ids, a Regular type and zero duration, rate and pay rather
			// than nulls.
			TimecardId = timecardId;
			Type = type;
			// Duration is in seconds and Rate is hourly in cents, so one hour at a rate of 1500 is
			// a Duration of 3600; Pay is stored as given and is never derived from the other two
			// here.
			Duration = duration;
			Rate = rate;
			Pay = pay;
		}
	}
}
