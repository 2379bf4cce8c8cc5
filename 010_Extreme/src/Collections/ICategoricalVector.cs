using Extreme.Mathematics.Generic;

namespace Extreme.Collections
{
    /// <summary>
    /// Represents a vector whose values are categories.
    /// </summary>
    public interface ICategoricalVector : IVector, IGrouping
    {
        /// <summary>
        /// LevelIndexes gives, per element, its position in CategoryIndex.
        /// </summary>
        IIndex CategoryIndex { get; }
        Vector<int> LevelIndexes { get; }
        /// <summary>
        /// Writes a 0/1 indicator for the level at index into values.
        /// </summary>
        Vector<double> SetLevelIndicatorInto(Vector<double> values, int index);
    }
}
