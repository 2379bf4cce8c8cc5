using System.Collections.Generic;

namespace Extreme.Mathematics.Generic
{
    /// <summary>
    /// Interface that defines operations for groups.
    /// </summary>
    public interface IGroupOperations<T> : IComparer<T>, IEqualityComparer<T>
    {
        /// <summary>
        /// Also a comparer and an equality comparer, so T can be ordered and hashed.
        /// </summary>
        T MinValue { get; }
        T MaxValue { get; }
        T Abs(T a);
        T Add(T a, T b);
        T Subtract(T a, T b);
        T Negate(T a);
        T Zero { get; }
    }
}
