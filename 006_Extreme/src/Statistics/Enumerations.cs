using System;

namespace Extreme.Statistics
{
    /// <summary>
    /// Flags, so several special bins can be combined, for example BelowMinimum | AboveMaximum.
    /// </summary>
    [Flags]
    public enum SpecialBins
    {
        None = 0,
        BelowMinimum = 1,
        AboveMaximum = 2,
        OutOfRange = 4,
        Missing = 8
    }

    public enum SortOrder
    {
        None,
        Ascending,
        Descending
    }

    /// <summary>
    /// Tracks what kind of sort state the data is currently in.
    /// </summary>
    enum SortStatus
    {
        Unsorted,
        FilterSorted,
        FullySorted,
        ReverseSorted
    }

    /// <summary>
    /// Fail is 2, so Discard, Ignore and Fail keep 0 to 2 and the replacement actions use 3 to 5.
    /// Default and Nothing are aliases of Discard and Ignore.
    /// </summary>
    public enum MissingValueAction
    {
        Default = Discard,
        Discard = 0,
        Ignore = 1,
        Nothing = Ignore,
        ReplaceWithPrevious = 3,
        ReplaceWithNext = 4,
        ReplaceWithValue = 5,
        Fail = 2
    }

    /// <summary>
    /// Conveys a unit for DateTime variables.
    /// </summary>
    public enum DateTimeUnit
    {
        /// <summary>
        /// Indicates no unit.
        /// </summary>
        None = 0,
        /// <summary>
        /// Indicates a time unit of seconds.
        /// </summary>
        Second = 8,
        /// <summary>
        /// Indicates a time unit of minutes.
        /// </summary>
        Minute = 9,
        /// <summary>
        /// Indicates a time unit of hours.
        /// </summary>
        Hour = 1,
        /// <summary>
        /// Indicates a time unit of days.
        /// </summary>
        Day = 2,
        /// <summary>
        /// Indicates a time unit of weeks.
        /// </summary>
        Week = 3,
        /// <summary>
        /// Indicates a time unit of months.
        /// </summary>
        Month = 4,
        /// <summary>
        /// Indicates a time unit of quarters.
        /// </summary>
        Quarter = 5,
        /// <summary>
        /// Indicates a time unit of semesters (six months).
        /// </summary>
        Semester = 7,
        /// <summary>
        /// Indicates a time unit of years.
        /// </summary>
        Year = 6
    }

    /// <summary>
    /// Decides what happens to values that fall outside the bin boundaries.
    /// </summary>
    public enum BoundaryIntervalBehavior
    {
        /// <summary>
        /// Ignores values that are outside the boundaries in a bin calculation.
        /// </summary>
        Exclude,
        /// <summary>
        /// Puts values that are just outside the boundaries into the nearest bin.
        /// </summary>
        Include,
        /// <summary>
        /// Fills out missing intervals at the boundaries and puts values that are
        /// just outside the boundaries into the boundary intervals.
        /// </summary>
        CompleteAndInclude
    }

    /// <summary>
    /// Defines how ranks are computed if several observations have the same values.
    /// </summary>
    public enum RankTiebreaker
    {
        /// <summary>
        /// Assign the average merit of the tied group to each item in the group.
        /// </summary>
        Average,
        /// <summary>
        /// Assign the lowest merit of the group to all members in the group.
        /// </summary>
        Lowest,
        /// <summary>
        /// Assign the highest merit of the group to all members in the group.
        /// </summary>
        Highest,
        /// <summary>
        /// Randomly assign distinct merit values within the group to its members.
        /// </summary>
        Random,
        /// <summary>
        /// Assigns equal merit to members in a tie group, but always uses the next
        /// integer on a decreasing scale for the next merit value instead of skipping
        /// to the next group's merit.
        /// </summary>
        Compress

    }
}
