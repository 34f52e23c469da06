/*
 * Describes when something applies as a JSON-serializable model: a schedule kind plus the day, day
 * of month, specific date and start and end times that kind may use. Only members marked
 * JsonProperty are serialized, and equality and hashing rest solely on the inherited Id.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Alrizo.Objects
{
    [JsonObject(MemberSerialization.OptIn)]
    public class Schedule : DataModel, IEquatable<Schedule>
    {
        #region Properties

        [JsonProperty]
        [Required]
		[DisplayName("Day")]
		[Description("The unique day of the week")]
		public DayOfWeek Day { get; set; }

		[JsonProperty]
		[DisplayName("Day of the Month")]
		[Description("They day of the month on which this schedule applies.")]
		public int DayOfMonth { get; set; }

		[JsonProperty]
		[DisplayName("End Time")]
		[Description("The time the department is no longer available for that day")]
		public DateTime EndTime { get; set; }

		/// <summary>
		/// Required.Always makes Json.NET reject input that omits this property or sets it to null.
		/// </summary>
		[JsonProperty(Required = Required.Always)]
		[Required]
		[DisplayName("ScheduleType")]
		[Description("The type of schedule. (Daily, Weekly, Monthly, or Specific Date)")]
		public ScheduleType ScheduleType { get; set; }

		[JsonProperty]
		[DisplayName("Specific Date")]
		[Description("The specific date on which this schedule applies.")]
		public DateTime SpecificDate { get; set; }

		[JsonProperty]
		[DisplayName("Start Time")]
		[Description("The time the department is available")]
		public DateTime StartTime { get; set; }

		#endregion Properties

		#region Constructors

		/// <summary>
		/// Chains to the protected constructor with an empty id and DateTime.MinValue times, while
		/// DayOfMonth, SpecificDate and ScheduleType keep their type defaults.
		/// </summary>
		public Schedule()
            : this(DayOfWeek.Sunday, DateTime.MinValue, String.Empty, DateTime.MinValue)
        { }

        public Schedule(String id, DayOfWeek day)
            : this(day, DateTime.MinValue, id, DateTime.MinValue)
        { }

		protected Schedule(DayOfWeek day, DateTime endTime, string id, DateTime startTime)
			: base(id)
		{
			Day = day;
			EndTime = endTime;
			StartTime = startTime;
		}

		#endregion Constructors

		#region Methods

		public bool Equals(Schedule schedule)
        {
            // Schedules sharing an Id are equal even when day, type or times differ.
            return schedule != null && Id.Equals(schedule.Id);
        }

        public override bool Equals(Object obj)
        {
            return Equals(obj as Schedule);
        }

        public override int GetHashCode()
        {
            // Hashes the same Id that Equals compares, keeping set and dictionary lookups
            // consistent with equality.
            return Id.GetHashCode();
        }

        #endregion Methods
    }
}
