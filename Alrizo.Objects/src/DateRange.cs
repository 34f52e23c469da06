using System;

namespace Alrizo.Objects
{
    /// <summary>
    /// Represents a range of dates.
    /// </summary>
    public class DateRange
    {
        /// <summary>
        /// Gets or sets the start date of the range.
        /// </summary>
        /// <value>The start date of the range.</value>
        public DateTime Start { get; set; }

        /// <summary>
        /// Gets or sets the end date of the range.
        /// </summary>
        /// <value>The end date of the range.</value>
        public DateTime End { get; set; }
    }
}
