/*
 * Holds one employee's punch on a job as an opt-in JSON record, with its time-in and time-out,
 * tips and pay segments. Both public constructors pass through the protected one, which hands the
 * id to the base type and stores the rest. AddSegment builds each segment linked to this
 * timecard's Id and appends it to Segments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace Alrizo.Objects
{
    /// <summary>
    /// Only members marked JsonProperty are serialized, so a new property without the attribute
    /// never reaches the JSON.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Timecard : MetaDataModel<Timecard>
    {
        /// <summary>
        /// With Required.Always, Newtonsoft rejects JSON where this field is missing or null.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        [DisplayName("Employee ID")]
        [Description("The ID of the employee this timecard record is for.")]
        public string EmployeeId { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Job ID")]
        [Description("The ID of the job the employee used for this timecard entry.")]
        public string JobId { get; set; }

        /// <summary>
        /// Segments and Tips may be missing or null in the JSON, unlike the other required fields.
        /// </summary>
        [JsonProperty(Required = Required.Default)]
        [DisplayName("Segments")]
        [Description("The segments for this timecard.")]
        public List<TimecardSegment> Segments { get; set; }

        [JsonProperty(Required = Required.Always)]
        [DisplayName("Time In")]
        [Description("The date and time of the in punch.")]
        public DateTime TimeIn { get; set; }

        /// <summary>
        /// TimeOut is optional in the JSON, so a missing value keeps the constructor's
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty]
        [DisplayName("Time Out")]
        [Description("The date and time of the out punch")]
        public DateTime TimeOut { get; set; }

        [JsonProperty(Required = Required.Default)]
        [DisplayName("Tips")]
        [Description("The tips for this timecard.")]
        public TimecardTips Tips { get; set; }

        /// <summary>
        /// DateTime.MinValue in TimeOut marks a timecard with no out punch yet.
        /// </summary>
        public Timecard()
            : this("", "", "", DateTime.MinValue, DateTime.MinValue, new TimecardTips(), new List<TimecardSegment>())
        {
        }

        /// <summary>
        /// Creates an open timecard with empty tips and an empty segment list, so AddSegment works
        /// at once.
        /// </summary>
        public Timecard(string id, string employeeId, string jobId, DateTime timeIn)
            : this(
                id, employeeId, jobId, timeIn, DateTime.MinValue, new TimecardTips(), new List<TimecardSegment>())
        {
        }

        /// <summary>
        /// Every argument is stored as given, with no null checks.
        /// </summary>
        protected Timecard(string id, string employeeId, string jobId, DateTime timeIn, DateTime timeOut,
            TimecardTips tips, List<TimecardSegment> segments) : base(id)
        {
            EmployeeId = employeeId;
            JobId = jobId;
            TimeIn = timeIn;
            TimeOut = timeOut;
            Tips = tips;
            Segments = segments;
        }

        /// <summary>
        /// The segment is tied to this timecard through Id; a null Segments list makes this throw.
        /// </summary>
        public TimecardSegment AddSegment(string id, TimecardSegmentType type, int duration, int rate, int pay)
        {
            // The segment copies the current Id, so set Id before adding segments.
            var segment = new TimecardSegment(id, Id, type, duration, rate, pay);
            Segments.Add(segment);
            return segment;
        }
    }
}
