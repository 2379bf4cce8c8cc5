using System;
using System.Collections.Generic;
using System.Linq;

using Extreme.DataAnalysis;
using Extreme.Mathematics;

namespace Extreme
{
	// Common to all two-key groupings.
	/// <summary>
	/// Serves as the basis for implementing the <see cref="IGrouping"/>
	/// interface.
	/// </summary>
	abstract class GroupingBase : IGrouping
	{
		// Tracks the row (first) index of the grouping.
		private IIndex groupIndex;
		/// <summary>
		/// Returns the index of the values that are part of the current group.
		/// </summary>
		/// <param name="index">The index of the group for which to
		/// return the indexes of the associated rows.</param>
		/// <returns>An enumeration of the indexes of the original data
		/// for the values in the specified group.</returns>
		public abstract IEnumerable<int> GetIndexes(int index);

		/// <summary>
		/// Aggregates the values in the vector based on the grouping and stores the
		/// results in a custom result vector.
		/// </summary>
		/// <typeparam name="T">The type of the values in the <see cref="values"/>
		/// vector.</typeparam>
		/// <typeparam name="U">The type of the values produced by the
		/// <see cref="aggregator"/> and in the result vector.</typeparam>
		/// <param name="values">The vector of values to aggregate.</param>
		/// <param name="aggregator">The function that takes a <see cref="IVector{T}"/>
		/// and produces an aggregated value.</param>
		/// <param name="result">The result vector into which to store the results.</param>
		/// <returns>The vector into which the results are stored. This is basically
		/// the result vector, but presented as a generic vector.</returns>
		public abstract Vector<U> AggregateInto<T, U>(Vector<T> values,
			Aggregator<T, U> aggregator, Vector<U> result);

		/// <summary>
		/// Aggregates the values in the vector based on the grouping and stores the
		/// results in a custom result vector.
		/// </summary>
		/// <typeparam name="T">The type of the values in the <see cref="values1"/>
		/// and <see cref="values2"/> vectors.</typeparam>
		/// <typeparam name="U">The type of the values produced by the
		/// <see cref="aggregator"/> and in the result vector.</typeparam>
		/// <param name="values1">The first vector of values to aggregate.</param>
		/// <param name="values2">The second vector of values to aggregate.</param>
		/// <param name="aggregator">The function that takes a <see cref="IVector{T}"/>
		/// and produces an aggregated value.</param>
		/// <param name="result">The result vector into which to store the results.</param>
		/// <returns>The vector into which the results are stored. This is basically
		/// the result vector, but presented as a generic vector.</returns>
		public abstract Vector<U> AggregateInto<T, U>(Vector<T> values1, Vector<T> values2,
			Aggregator2<T, U> aggregator, Vector<U> result);

		// Only derived classes can create values of this type.
		protected GroupingBase(IIndex index)
		{
			// The index may be replaced later through the internal setter, so Count and GetCounts
			// always read the current field value.
			groupIndex = index;
		}

		/// <summary>
		/// Returns the index of the rows of the corresponding data frame.
		/// </summary>
		public IIndex Index
		{
			get
			{
				return groupIndex;
			}
			internal set
			{
				// Replacing the index changes Count and the labels produced by GetCounts; the new
				// index should have one entry per group returned by GetIndexes.
				groupIndex = value;
			}
		}

		/// <summary>
		/// Returns the number of groups.
		/// </summary>
		public int Count
		{
			get
			{
				// Groups are defined by the entries of the row index, so the group count is its
				// length; this throws if the index was never set.
				return groupIndex.Length;
			}
		}

		/// <summary>
		/// Returns the number of elements in each group.
		/// </summary>
		/// <returns>A vector of <see cref="Double"/> values with the number of elements in 
		/// each group.</returns>
		public virtual Vector<double> GetCounts()
		{
			// Each count is computed by enumerating the row indexes of the group, so the cost is
			// proportional to the total number of rows. MutableStructure leaves the structure open
			// so the index can be replaced on the next line.
			var result = Vector.Create<double>(Count, GetCount,
				ArrayMutability.MutableStructure);
			// Vector.Create builds the values with positional labels; assigning the group index
			// afterwards relabels each count with its group key, so the result lines up with the
			// groups rather than with 0..Count-1.
			result.Index = groupIndex;  // setting the property sets the label!
			return result;
		}

		/// <summary>
		/// Converts the current <see cref="Grouping"/> to one where the
		/// first key is a strongly-typed index.
		/// </summary>
		/// <typeparam name="T">The type of the index keys.</typeparam>
		/// <returns>A new <see cref="Grouping{T}"/> object with the same index as the
		/// current one.</returns>
		public Grouping<T> As<T>()
		{
			// The wrapper shares this object rather than copying it, so later changes to Index
			// through the internal setter are not seen by the wrapper, whose index was captured at
			// construction.
			return new Grouping2D<T>(this);
		}

		// Gets the number of elements in the specified group.
		private double GetCount(int index)
		{
			// Count() walks the whole enumeration returned by the derived class; an empty group
			// yields zero. The integer result is widened to double to match the vector element
			// type.
			return GetIndexes(index).Count();
		}
	}

	// Serves as the basis for implementing a typed grouping.
	class Grouping2D<A> : Grouping<A>
	{
		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public Grouping2D(GroupingBase innerObject)
			: base(innerObject.Index as Index<A>)
		{
			// All aggregation and row lookups are forwarded to this object, so the typed view
			// never holds its own copy of group membership.
			this.innerObject = innerObject;
		}

		/// <summary>
		/// Set once in the constructor and never reassigned.
		/// </summary>
		GroupingBase innerObject;

		/// <summary>
		/// Aggregates the values in the vector based on the grouping and stores the
		/// results in a custom result vector.
		/// </summary>
		/// <typeparam name="T">The type of the values in the <see cref="values"/>
		/// vector.</typeparam>
		/// <typeparam name="U">The type of the values produced by the
		/// <see cref="aggregator"/> and in the result vector.</typeparam>
		/// <param name="values">The vector of values to aggregate.</param>
		/// <param name="aggregator">The function that takes a <see cref="IVector{T}"/>
		/// and produces an aggregated value.</param>
		/// <param name="result">The result vector into which to store the results.</param>
		/// <returns>The vector into which the results are stored. This is basically
		/// the result vector, but presented as a generic vector.</returns>
		public override Vector<U> AggregateInto<T, U>(Vector<T> values,
			Aggregator<T, U> aggregator, Vector<U> result)
		{
			// The typed wrapper adds only the typed index; results come entirely from the wrapped
			// grouping.
			return innerObject.AggregateInto<T, U>(values, aggregator, result);
		}

		/// <summary>
		/// Aggregates the values in the vector based on the grouping and stores the
		/// results in a custom result vector.
		/// </summary>
		/// <typeparam name="T">The type of the values in the <see cref="values1"/>
		/// and <see cref="values2"/> vectors.</typeparam>
		/// <typeparam name="U">The type of the values produced by the
		/// <see cref="aggregator"/> and in the result vector.</typeparam>
		/// <param name="values1">The first vector of values to aggregate.</param>
		/// <param name="values2">The second vector of values to aggregate.</param>
		/// <param name="aggregator">The function that takes a <see cref="IVector{T}"/>
		/// and produces an aggregated value.</param>
		/// <param name="result">The result vector into which to store the results.</param>
		/// <returns>The vector into which the results are stored. This is basically
		/// the result vector, but presented as a generic vector.</returns>
		public override Vector<U> AggregateInto<T, U>(Vector<T> values1, Vector<T> values2,
			Aggregator2<T, U> aggregator, Vector<U> result)
		{
			// Both value vectors are passed through unchanged, with the same aggregator and result
			// vector.
			return innerObject.AggregateInto<T, U>(values1, values2, aggregator, result);
		}

		/// <summary>
		/// Returns the index of the values that are part of the specified group.
		/// </summary>
		/// <param name="index">The index of the group for which to
		/// return the indexes of the associated rows.</param>
		/// <returns>An enumeration of the indexes of the original data vectors that are part of the
		/// specified group.</returns>
		public override IEnumerable<int> GetIndexes(int index)
		{
			// Group positions are the same in the wrapper and the wrapped grouping, so no
			// translation is needed.
			return innerObject.GetIndexes(index);
		}
	}
}
