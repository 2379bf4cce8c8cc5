namespace Extreme
{
    using Extreme.Collections;
    using Extreme.DataAnalysis;
    using Extreme.Mathematics;
    using System;

    internal class NullAggregator<A> : IAggregator<A>, IAggregator
    {
        #region Fields
        /// <summary>
        /// A single shared instance, since the class keeps no state.
        /// </summary>
        public static readonly IAggregator<A> Instance = new NullAggregator<A>();
        #endregion

        #region IAggregator Members
        IVector IAggregator.AggregateInto(IVector values, IGrouping grouping, IVector result)
        {
            // With no destination, a new constant vector with one missing value for each of
            // grouping.Count groups is returned; otherwise the given vector is overwritten in
            // place.
            if (result == null)
                return Vector.CreateConstant(grouping.Count, ElementType<A>.MissingValue);

            // The untyped destination is viewed as Vector<A> so that the typed missing value can
            // be written into it.
            result.As<A>().SetValue(ElementType<A>.MissingValue);
            return result;
        }

        bool IAggregator.EmptyGroupsHaveValue
        {
            get { return false; }
        }
        #endregion

        #region IAggregator<A> Members
        Vector<A> IAggregator<A>.AggregateInto(IVector values, IGrouping grouping,
            Vector<A> result)
        {
            if (result == null)
                return Vector.CreateConstant(grouping.Count, ElementType<A>.MissingValue);

            result.SetValue(ElementType<A>.MissingValue);
            return result;
        }

        bool IAggregator<A>.TryAggregate(IVector values, out A result)
        {
            // Every TryAggregate overload ignores its arguments and reports failure with the
            // missing value.
            result = ElementType<A>.MissingValue;
            return false;
        }

        bool IAggregator<A>.TryAggregate(IVector values, Array1D<Int32> indexes,
            Int32 length, out A result)
        {
            result = ElementType<A>.MissingValue;
            return false;
        }

        bool IAggregator<A>.TryAggregate(IVector values, Int32 startIndex,
            Int32 endIndex, out A result)
        {
            result = ElementType<A>.MissingValue;
            return false;
        }
        #endregion
    }
}
