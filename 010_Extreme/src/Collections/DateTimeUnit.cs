namespace Extreme.Collections
{
    /// <summary>
    /// Enumerates the units of date and time intervals.
    /// </summary>
    public enum DateTimeUnit
    {
        /// <summary>
        /// None means no period length, i.e. instantaneous observations.
        /// </summary>
        None = 0,
        Microsecond = 1,
        Millisecond = 2,
        Second = 3,
        Minute = 4,
        Hour = 5,
        Day = 6,
        Week = 7,
        Month = 8,
        Quarter = 9,
        Semester = 10,
        Year = 11,
    }
}
