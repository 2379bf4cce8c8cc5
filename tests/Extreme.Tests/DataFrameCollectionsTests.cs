using System;
using System.Globalization;
using System.Linq;
using Extreme.Collections;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Xunit;
using Index = Extreme.DataAnalysis.Index;

namespace Extreme.Tests
{
    public class DataFrameCollectionsTests
    {
        [Fact]
        public void ExpandingWindow_MembersIncludeTheWindowsOwnElement()
        {
            var grouping = Grouping.ExpandingWindow(Index.Default(3));

            Assert.Equal(new[] { 0 }, grouping.GetIndexes(0).ToArray());
            Assert.Equal(new[] { 0, 1, 2 }, grouping.GetIndexes(2).ToArray());
        }

        [Fact]
        public void IntervalIndex_FromBounds_HasOnlyTheGivenBins()
        {
            var histogram = Histogram.CreateHistogram(Vector.Create(0.5, 1.5, 1.7), new IntervalIndex<double>(new[] { 0.0, 1.0, 2.0 }));

            Assert.Equal(new[] { 1.0, 2.0 }, histogram.ToArray());
        }

        [Fact]
        public void Recurrence_WeeklyDayAndLastWeekdayOfMonth_GiveTheRightDates()
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture; // weeks start on Sunday
            try
            {
                // From a Wednesday, the first day of each week falls on the following Sundays.
                Assert.Equal(new[] { new DateTime(2024, 1, 7), new DateTime(2024, 1, 14), new DateTime(2024, 1, 21) },
                    Recurrence.Weekly.Day(1).CreateDateIndex(new DateTime(2024, 1, 3), 3).ToArray());
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            // The last Friday of January 2021 lies in a range that ends before February.
            Assert.Equal(new[] { new DateTime(2021, 1, 29) },
                Recurrence.Monthly.Friday(1, true).CreateDateIndex(new DateTime(2021, 1, 2), new DateTime(2021, 1, 31)).ToArray());
        }
    }
}
