using System;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Alrizo.Objects
{
    /// <summary>
    /// Data Object that defines a particular department.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Department : MetaDataModel<Department>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Department"/> class.
        /// </summary>
        public Department() : this(false, "", "", false, "", false, "", new List<string>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Department"/> class.
        /// </summary>
        /// <param name="id">Id of the department.</param>
        /// <param name="name">Name of the department.</param>
        /// <param name="revenueClassId">The id of the associated Revenue Class.</param>
        public Department(string id, string name, string revenueClassId)
            : this(false, "", id, false, name, false, revenueClassId, new List<string>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Department"/> class.
        /// </summary>
        /// <param name="allowEBT">Allow EBT on this department.</param>
        /// <param name="description">Description of the department.</param>
        /// <param name="id">Id of the department.</param>
        /// <param name="isHashDepartment">Include this department in sales calculations.</param>
        /// <param name="name">Name of the department.</param>
        /// <param name="requiresAgeVerification">Age verification is required to purchase this department.</param>
        /// <param name="revenueClassId">The id of the associated Revenue Class.</param>
        /// <param name="schedules">The optional availability schedules for this department.</param>
        protected Department(
            bool allowEBT,
            string description,
            string id,
            bool isHashDepartment,
            string name,
            bool requiresAgeVerification,
            string revenueClassId,
            List<string> schedules
        )
            : base(id)
        {
            // The parameterless and short constructors pass "" for id, so the Id getter assigns a
            // Guid when Id is first read. Flags default to false and Schedules to an empty list,
            // so AddSchedule works on a new instance.
            AllowEBT = allowEBT;
            Description = description;
            IsHashDepartment = isHashDepartment;
            Name = name;
            RequiresAgeVerification = requiresAgeVerification;
            RevenueClassId = revenueClassId;
            Schedules = schedules;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this payments are "allowed" on this department.
        /// </summary>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Allow EBT")]
        [System.ComponentModel.Description(@"Do we allow EBT on this department")]
        public bool AllowEBT { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the decription of the department.
        /// </summary>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Description")]
        [System.ComponentModel.Description(@"Description of the department")]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this department is included in sales calculations.
        /// </summary>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Is Hash Department")]
        [System.ComponentModel.Description(@"Do we include this department in sale calculations")]
        public bool IsHashDepartment { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the name of the department.
        /// </summary>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Name")]
        [System.ComponentModel.Description(@"Name of the department")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this department requires age verification by the customer.
        /// </summary>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Requires Age Verification")]
        [System.ComponentModel.Description(@"Does this department require age verification")]
        public bool RequiresAgeVerification { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the id of the revenue class.
        /// </summary>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Revenue Class Id")]
        [System.ComponentModel.Description(@"The id of the referenced Revenue Class")]
        public string RevenueClassId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the schedules for when the department is available.
        /// </summary>
        [JsonProperty]
        [System.ComponentModel.DisplayName(@"Schedules")]
        [System.ComponentModel.Description(@"The ids for the schedules for when the department is available")]
        public List<string> Schedules { get; set; }

        /// <summary>
        /// Adds the schedule to the department if not already present.
        /// </summary>
        /// <param name="scheduleId">Availability schedule id.</param>
        public void AddSchedule(string scheduleId)
        {
            // A schedule id already in the list is ignored, so repeated calls leave one entry per
            // id. Contains uses ordinal, case-sensitive string equality, so "A" and "a" are kept
            // as two schedules.
            if (!Schedules.Contains(scheduleId))
            {
                Schedules.Add(scheduleId);
            }
        }
    }
}
