using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Curves;

namespace Extreme.DataAnalysis
{
    /// <summary>
    /// The date and time unit.
    /// </summary>
    public enum DateTimeUnit
    {
        /// <summary>No unit (constant value).</summary>
        None,
        /// <summary>Microsecond.</summary>
        Microsecond,
        /// <summary>Millisecond.</summary>
        Millisecond,
        /// <summary>Second.</summary>
        Second,
        /// <summary>Minute.</summary>
        Minute,
        /// <summary>Hour.</summary>
        Hour,
        /// <summary>Day.</summary>
        Day,
        /// <summary>Week.</summary>
        Week,
        /// <summary>Month.</summary>
        Month,
        /// <summary>Quarter.</summary>
        Quarter,
        /// <summary>Semester.</summary>
        Semester,
        /// <summary>Year.</summary>
        Year
    }
}
