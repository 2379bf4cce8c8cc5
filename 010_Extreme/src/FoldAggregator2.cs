using System;
using Extreme.Collections;
using Extreme.DataAnalysis;
using Extreme.Mathematics;

namespace Extreme
{
    /// <summary>
    /// Left fold over the first series only; the second series is accepted for the interface but
    /// never read. With a seed the fold starts from it, otherwise from the first non-missing value.
    /// </summary>
    internal class FoldAggregator2<T> : Aggregator2<T, T>
    {
        bool hasInitialValue;
        T initialValue;
        Func<T, T, T> combine;

        public FoldAggregator2(Func<T, T, T> combine)
            : base()
        {
            this.combine = combine;
            hasInitialValue = false;
            // Without a seed this value is only used as a fill; EmptyGroupsHaveValue stays false.
            this.initialValue = ElementType<T>.MissingValue;
        }

        public FoldAggregator2(Func<T, T, T> combine, T initialValue)
        : base()
        {
            this.combine = combine;
            this.hasInitialValue = true;
            this.initialValue = initialValue;
        }

        public override bool EmptyGroupsHaveValue
        {
            get { return this.hasInitialValue; }
        }

        public override bool TryAggregate(Vector<T> values1, Vector<T> values2, out T result)
        {
            // The whole vector is treated as the inclusive range from 0 to Length - 1. An empty
            // vector gives 0 to -1, which counts as empty.
            return this.TryAggregate(values1, values2, 0, values1.Length - 1, out result);
        }

        public override bool TryAggregate(Vector<T> values1, Vector<T> values2, Array1D<int> indexes, int length, out T result)
        {
            result = this.hasInitialValue ? this.initialValue : values1.rv.get_BB();
            // With a seed, an empty selection still succeeds and yields the seed. Without one it
            // reports failure.
            if (length == 0)
                return this.hasInitialValue;
            if (values1.Attributes.CheckForMissingValues)
            {
                var index = -1;
                int j;
                for(j = 0; j < length; j++)
                {
                    index = indexes[j];
                    if (!values1.IsMissing(index))
                        break;
                }
                // Every selected entry was missing, so the result is treated the same as an empty
                // selection.
                if (j == length)
                    return this.hasInitialValue;
                // The seed comes first in the fold: for values 2 and 3 with combine as subtraction
                // and seed 10, the result is (10-2)-3 = 5.
                if (this.hasInitialValue)
                    result = this.combine(initialValue, values1.GetValue(index));
                else
                    result = values1.GetValue(index);
                j++;
                for (; j < length; j++)
                {
                    index = indexes[j];
                    if (!values1.IsMissing(index))
                    {
                        var value = values1.GetValue(index);
                        result = this.combine(result, value);
                    }
                }
            }
            else
            {
                // No missing check is needed here. indexes[0] exists because length > 0 was
                // checked above.
                result = values1.GetValue(indexes[0]);
                for (int j = 1; j < length; j++)
                {
                    var index = indexes[j];
                    var value = values1.GetValue(index);
                    result = this.combine(result, value);
                }
            }
            return true;
        }

        public override bool TryAggregate(Vector<T> values1, Vector<T> values2, int startIndex, int endIndex, out T result)
        {
            result = this.hasInitialValue ? this.initialValue : values1.rv.get_BB();
            // endIndex is inclusive, so an empty range has startIndex greater than endIndex.
            if (startIndex > endIndex)
                return this.hasInitialValue;
            if (values1.Attributes.CheckForMissingValues)
            {
                var index = startIndex;
                int j;
                for (j = startIndex; j <= endIndex; j++)
                {
                    index = j;
                    if (!values1.IsMissing(index))
                        break;
                }
                if (j > endIndex)
                    return this.hasInitialValue;
                result = values1.GetValue(index);
                // The seed is the left operand here as well, giving the same order as the indexed
                // overload.
                if (this.hasInitialValue)
                    result = this.combine(this.initialValue, result);
                j++;
                for (; j <= endIndex; j++)
                {
                    index = j;
                    if (!values1.IsMissing(index))
                    {
                        var value = values1.GetValue(index);
                        result = this.combine(result, value);
                    }
                }
            }
            else
            {
                result = values1.GetValue(startIndex);
                for (int j = startIndex + 1; j <= endIndex; j++)
                {
                    var value = values1.GetValue(j);
                    result = this.combine(result, value);
                }
            }
            return true;
        }

        public override Vector<T> AggregateInto(
            Vector<T> values1, Vector<T> values2, int[] levels, Vector<T> result)
        {
            int length = result.Length;
            var resultNew = result.SetValue(this.initialValue);
            // numAdded counts the values folded into each level so far. Without a seed, the first
            // value for a level replaces the fill instead of being combined with it.
            var numAdded = new int[length];
            if (values1.Attributes.CheckForMissingValues)
            {
                for (var j = 0; j < levels.Length; j++)
                {
                    if (!values1.IsMissing(j))
                    {
                        var a = values1[j];
                        // Level codes are used as direct indexes into result, so each must lie in
                        // 0 to result.Length - 1.
                        var l = levels[j];
                        var numNew = numAdded[l];
                        if (!this.hasInitialValue && numNew == 0)
                            result[l] = a;
                        else
                            result[l] = this.combine(result[l], a);
                        numAdded[l] = numNew + 1;
                    }
                }
            }
            else
            {
                for (var j = 0; j < levels.Length; j++)
                {
                    var a = values1[j];
                    var l = levels[j];
                    var numNew = numAdded[l];
                    if (!this.hasInitialValue && numNew == 0)
                        result[l] = a;
                    else
                        result[l] = this.combine(result[l], a);
                    numAdded[l] = numNew + 1;
                }
            }
            return result;
        }
    }
}
