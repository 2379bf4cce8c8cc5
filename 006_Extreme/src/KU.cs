/*
 * A generic helper fixed to element type A that does element-typed work on untyped vectors and
 * indexes: it builds vectors from objects or member calls, copies with a stride, scatters grouped
 * rows into targets, builds indexes and merges two vectors through index arrays. Each method casts
 * its IVector or IIndex arguments to their A-typed forms, so callers must pass objects whose
 * element type is A.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.Statistics.Distributions;
using Extreme.Collections;
using Extreme.DataAnalysis;
using Extreme.Mathematics;

namespace Extreme
{
	class KU<A> : FU
	{
		public IVector O<B>(object values, Index<B> index)
		{
			return O(values, index, ArrayMutability.Immutable);
		}

		public IVector O<B>(object values, Index<B> index, ArrayMutability mutability)
		{
			// values must be an IEnumerable<A>; it is copied into an array before being paired
			// with the index.
			A[] array = Enumerable.ToArray<A>((IEnumerable<A>) values);
			return Vector.Create<A, B>((IList<A>)array, (IList<B>)index, mutability);
		}

		public IVector Z(int length, bool categorical)
		{
			if (categorical)
			{
				// Categorical storage is used only when A has no missing-value representation; in
				// every other case a plain vector is made.
				if (!ElementType<A>.HasMissingValueRepresentation)
					return Vector.CreateCategorical<A>(length);
			}
			return Vector.Create<A>(length);
		}

		public IIndex EB<B>(IIndex index, Index<B> innerIndex)
		{
			return (index as Index<A>).Nest<B>(innerIndex);
		}

		public IIndex FB(IIndex first, IIndex second)
		{
			return (first as Index<A>).Append(second as Index<A>, false);
		}

		public void BB(IVector source, IVector target, int start, int stride)
		{
			Vector<A> vector1 = source as Vector<A>;
			Vector<A> vector2 = target.As<A>();
			if (vector1 == null)
			{
				// With no typed source, each element is converted one at a time and written at
				// start, start+stride, and so on; start 1 and stride 3 write positions 1, 4, 7.
				for (int index = 0; index < source.Length; ++index)
				{
					vector2.SetValue((A) System.Convert.ChangeType(source.GetValue(index), typeof (A)), start);
					start += stride;
				}
			}
			else
			{
				// The slice ends at start+(Length-1)*stride, so a 3-element source with start 2
				// and stride 2 fills 2, 4, 6.
				Vector<A> vector3 = vector1.CopyTo(vector2.GetSlice(start, start + (vector1.Length - 1) * stride, stride));
			}
		}

		public DataFrame<B, C> DB<B, C>(Index<B> rowIndex, Index<C> columnIndex)
		{
			return new DataFrame<B, C>.DR<A>((Matrix<A>) Matrix.Create<A>(rowIndex.Length, columnIndex.Length), rowIndex, columnIndex);
		}

		public IVector Z<B>(IList<B> items, System.Reflection.MethodInfo method)
		{
			A[] numArray = new A[items.Count];
			System.Linq.Expressions.ParameterExpression parameterExpression = System.Linq.Expressions.Expression.Parameter(typeof(B), "p");
			// The compiled lambda calls method on each item, so method must be a parameterless
			// instance method of B returning A.
			Func<B, A> func = System.Linq.Expressions.Expression.Lambda<Func<B, A>>((System.Linq.Expressions.Expression) System.Linq.Expressions.Expression.Call((System.Linq.Expressions.Expression) parameterExpression, method), parameterExpression).Compile();
			for (int index = 0; index < numArray.Length; ++index)
				numArray[index] = func(items[index]);
			return ArrayMath.AsVector<A>(numArray, ArrayMutability.MutableStructure);
		}

		public void CB(IVector source, IGrouping grouping, int[] targetIndexes, int targetCount, Extreme.Collections.Array1D<IVector> targets)
		{
			Vector<A> vector = source as Vector<A>;
			Vector<A>[] vectorArray = WE.O<IVector, Vector<A>>(targets.ToArray(targetCount), v => v as Vector<A>);
			int count = grouping.Count;
			A missingValue = vector.zw.CB;
			// Targets are filled with the missing value first, so positions that receive no row
			// stay missing.
			foreach (Vector<A> vector1 in vectorArray)
				vector1.SetValue(missingValue);
			for (int countIndex = 0; countIndex < count; ++countIndex)
			{
				foreach (int rowIndex in grouping.GetIndexes(countIndex))
					vectorArray[targetIndexes[rowIndex]].SetValue(vector.GetValue(rowIndex), countIndex);
			}
		}

		public IIndex AB(IVector vector, out int[] levels)
		{
			CT<A> indexBuilder = new CT<A>();
			levels = indexBuilder.RG((IList<A>)vector.As<A>(), true);
			return indexBuilder.RG(true);
		}

		public IVector GB(IVector vector)
		{
			return vector.As<A>();
		}

		public void IB(IIndex index, int[] first, int[] second)
		{
			(index as CT<A>).RG(first, second);
		}

		public IVector HB(IVector first, int[] indexes, IVector second, int[] secondIndexes)
		{
			IList<A> index = first as IList<A>;
			IList<A> array = second as IList<A>;
			A[] objArray = new A[indexes.Length];
			for (int header = 0; header < indexes.Length; ++header)
			{
				int num = indexes[header];
				// A negative entry falls back to second via secondIndexes; indexes {0,-1} with
				// secondIndexes {_,2} give first[0], second[2].
				objArray[header] = num >= 0 ? index[num] : array[secondIndexes[header]];
			}
			return ArrayMath.AsVector<A>(objArray, ArrayMutability.Immutable);
		}
	}
}
