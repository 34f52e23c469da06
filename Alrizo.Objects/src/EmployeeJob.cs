using System;

using Newtonsoft.Json;

namespace Alrizo.Objects
{
    /// <summary>
    /// Data Object that Defines a Employee's job.
    /// </summary>
    public class EmployeeJob : MetaDataModel<EmployeeJob>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeeJob"/> class.
        /// </summary>
        public EmployeeJob() : this("", "")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeeJob"/> class.
        /// </summary>
        /// <param name="id">Id of the employee.</param>
        /// <param name="jobId">Id of the job the employee is assigned.</param>
        public EmployeeJob(string id, string jobId) : base(id)
        {
            // The parameterless constructor passes "" for both id and jobId. The id is filled with
            // a Guid when Id is first read, but JobId stays empty until it is set.
            JobId = jobId;
        }

        /// <summary>
        /// Gets or sets a value indicating the job the employee can work.
        /// </summary>
        [JsonProperty(Required = Required.AllowNull)]
        [System.ComponentModel.DisplayName(@"Job ID")]
        [System.ComponentModel.Description(@"The reference to the job")]
        public string JobId { get; set; }
    }
}
