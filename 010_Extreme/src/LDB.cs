/*
 * Supplies element-type-specific vector, index and data-frame operations for one element type
 * TValue, so that callers holding untyped IVector or IIndex values can reach typed code. Each
 * method casts or converts its untyped inputs to their TValue form, then builds or fills vectors,
 * matrices or indexes through the library's factory methods. The methods keep no state between
 * calls, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Extreme.Mathematics;

namespace Extreme
{
    class LDB<TValue> : HDB
    {
        public LDB()
        { }

        public IVector O<TKey>(object values, Extreme.DataAnalysis.Index<TKey> index)
        {
            // Defaults to an immutable vector.
            return O(values, index, ArrayMutability.Immutable);
        }

        public IVector O<TKey>(object values, Extreme.DataAnalysis.Index<TKey> index, ArrayMutability mutability)
        {
            // Values must enumerate as TValue, or the cast throws; the elements are copied into a
            // new array.
            TValue[] array = ((IEnumerable<TValue>)values).ToArray();
            return Vector.Create<TValue, TKey>(array, index, mutability);
        }

        public IVector V(int length, bool categorical)
        {
            if (categorical)
            {
                // A categorical vector is made only when TValue has no built-in missing-value
                // representation; otherwise a plain vector is returned.
                if (!ElementType<TValue>.HasMissingValueRepresentation)
                {
                    return Vector.CreateCategorical<TValue>(length);
                }
            }
            return Vector.Create<TValue>(length);
        }

        public Extreme.DataAnalysis.IIndex DB<TKey>(Extreme.DataAnalysis.IIndex outer, Extreme.DataAnalysis.Index<TKey> inner)
        {
            // Outer must be an Index<TValue>; any other index makes the cast yield null, and the
            // Nest call then fails.
            return (outer as Extreme.DataAnalysis.Index<TValue>).Nest<TKey>(inner);
        }
            
        public void AB(IVector source, IVector target, int start, int stride)
        {
            var typedSource = source as Vector<TValue>;
            var typedTarget = target.As<TValue>();
            // An untyped source is converted element by element with Convert.ChangeType and
            // written at start, start+stride, and so on.
            if (typedSource == null)
            {
                for (int i = 0; i < source.Length; i++)
                {
                    typedTarget.SetValue((TValue)Convert.ChangeType(source.GetValue(i), typeof(TValue)), start);
                    start += stride;
                }
            }
            else
            {
                // The slice ends at the last written position: with start 2, length 4 and stride
                // 3, the writes land at 2, 5, 8 and 11, and the end is 2+3*3=11.
                var result = typedSource.CopyTo(typedTarget.GetSlice(start, start + (typedSource.Length - 1) * stride, stride));
            }
        }

        public Extreme.DataAnalysis.DataFrame<TRow, TColumn> CB<TRow, TColumn>(Extreme.DataAnalysis.Index<TRow> rowIndex, Extreme.DataAnalysis.Index<TColumn> columnIndex)
        {
            var matrix = Matrix.Create<TValue>(rowIndex.Length, columnIndex.Length);
            var frame = new Extreme.DataAnalysis.DataFrame<TRow, TColumn>.VDB<TValue>(matrix, rowIndex, columnIndex);
            return frame;
        }

        public IVector V<T>(IList<T> items, MethodInfo getter)
        {
            var values = new TValue[items.Count];
            var parameter = System.Linq.Expressions.Expression.Parameter(typeof(T), "p");
            var call = System.Linq.Expressions.Expression.Call(parameter, getter);
            // Compiles p => p.getter() once, so each item is read through a delegate rather than a
            // reflective call; getter must be a parameterless instance method on T whose return
            // type fits TValue.
            var selector = System.Linq.Expressions.Expression.Lambda<Func<T, TValue>>(call, parameter).Compile();
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = selector(items[i]);
               
            }
            return ArrayMath.AsVector<TValue>(values, ArrayMutability.MutableStructure);
        }

        public void BB(IVector source, Extreme.DataAnalysis.IGrouping grouping, int[] groupNumbers, int count, Collections.Array1D<IVector> groupVectors)
        {
            var typedSource = source as Vector<TValue>;
            // Only the first count group vectors are used, each cast to Vector<TValue>.
            var groups = groupVectors.ToArray(count).Select(u => u as Vector<TValue>).ToArray();
            int groupCount = grouping.Count;

            TValue missingValue = typedSource.MissingValue;

            // Pre-filling with the missing value leaves every slot that no row reaches marked as
            // missing.
            foreach (var itemGroup in groups)
            {
               var r = itemGroup.SetValue(missingValue);
            }

            for (int i = 0; i < groupCount; i++)
            {
                var indexes = grouping.GetIndexes(i);
                foreach (int index in indexes)
                {
                    // The row's group number picks the target vector, and the grouping group i
                    // picks the slot within it.
                    groups[groupNumbers[index]].SetValue(typedSource.GetValue(index), i);
                }
            }
        }

        public Extreme.DataAnalysis.IIndex Z(IVector values, out int[] levelIndexes)
        {
            GDB<TValue> builder = new GDB<TValue>();
            // The first call fills the builder and returns each value's level position; the second
            // builds the index from that state, so their order matters.
            levelIndexes = builder.EG(values.As<TValue>(), true);
            return builder.EG(true);
        }

        public IVector EB(IVector values)
        {
            return values.As<TValue>();
        }

        public void GB(Extreme.DataAnalysis.IIndex index, int[] first, int[] second)
        {
            (index as GDB<TValue>).EG(first, second);
        }

        public IVector FB(IVector left, int[] positions, IVector right, int[] rightPositions)
        {
            IList<TValue> leftValues = left as IList<TValue>;
            IList<TValue> rightValues = right as IList<TValue>;
            var result = new TValue[positions.Length];
            for (int i = 0; i < positions.Length; i++)
            {
                int position = positions[i];
                // A non-negative position reads from left; a negative one reads right at
                // rightPositions[i], e.g. positions [0,-1] with rightPositions [_,3] give
                // [left[0], right[3]].
                if (position >= 0)
                {
                    result[i] = leftValues[position];
                }
                else
                {
                    result[i] = rightValues[rightPositions[i]];
                }
            }
            return ArrayMath.AsVector(result, ArrayMutability.Immutable);
        }

    }
}
