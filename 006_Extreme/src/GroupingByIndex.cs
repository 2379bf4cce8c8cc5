using Extreme.DataAnalysis;

namespace Extreme
{
    /// <summary>
    /// The name the grouping classes of <see cref="Grouping"/> use for <see cref="IndexGrouping"/>, a grouping keyed by an index.
    /// </summary>
    internal abstract class GroupingByIndex : IndexGrouping
    {
        protected GroupingByIndex(IIndex index) : base(index) { }
    }
}
