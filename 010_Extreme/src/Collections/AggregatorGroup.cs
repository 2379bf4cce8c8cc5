#region Using directives

using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Runtime.CompilerServices;
using System.Threading;

using Extreme.Mathematics.Generic;

#endregion

namespace Extreme.Collections
{
    /// <summary>
    /// Represents a group of related aggregators that can be used to aggregate vectors of any one
    /// of several different types.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Aggregator groups are a way to reuse aggregation algorithms over various data types. They
    /// are used in the aggregation and grouping functions to aggregate each group in a grouped
    /// variable.
    /// </para>
    /// </remarks>
    public abstract class AggregatorGroup
    {
        String name;

        /// <summary>
        /// Specializes the aggregator group to the specified type.
        /// </summary>
        /// <param name="type">The run-time type of the vector to be aggregated.</param>
        /// <param name="aggregator">When this method returns, contains the specialized aggregator.</param>
        /// <returns><b>true</b> if the specialization was successful; otherwise, <b>false</b>.</returns>
        /// <remarks>
        /// <para>
        /// This method is not meant to be called directly.
        /// </para>
        /// </remarks>
        [ContractVerification(false)]
        public abstract bool TrySpecialize(
            Type type, out IAggregator aggregator);

        /// <summary>
        /// Creates a new <see cref="AggregatorGroup"/> instance.
        /// </summary>
        /// <param name="name">The type of statistic handled by this group.</param>
        protected AggregatorGroup(String name)
        {
            this.name = name;
        }

        /// <summary>
        /// Gets the name of the group.
        /// </summary>
        /// <value>The name of the group.</value>
        public String Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Gets a value that indicates whether empty groups can be aggregated.
        /// </summary>
        /// <value><b>true</b> if empty groups can be aggregated; otherwise, <b>false</b>.</value>
        public virtual Boolean EmptyGroupsHaveValue
        {
            get { return false; }
        }
    }

    /// <summary>
    /// Represents a group of related aggregators that can be used to aggregate vectors of a specified type.
    /// </summary>
    /// <typeparam name="T">The type of results.</typeparam>
    /// <remarks>
    /// <para>
    /// Aggregator groups are a way to reuse aggregation algorithms over various data types. They
    /// are used in the aggregation and grouping functions to aggregate each group in a grouped
    /// variable.
    /// </para>
    /// </remarks>
    public class AggregatorGroup<T> : AggregatorGroup
    {
        /// <summary>
        /// Cache of specialized aggregators keyed by element type, created lazily on first use by
        /// TrySpecialize&lt;U&gt;. Entries are only ever added, never removed, so a type that fails
        /// to specialize is retried on every call.
        /// </summary>
        Dictionary<Type, IAggregator<T>> aggregators;

        /// <summary>
        /// Creates a new <see cref="AggregatorGroup{T}"/> instance.
        /// </summary>
        /// <param name="name">The type of statistic handled by this group.</param>
        protected AggregatorGroup(String name)
            : base(name)
        {
        }

        /// <summary>
        /// Specializes the aggregator group to the specified type.
        /// </summary>
        /// <param name="type">The run-time type of the vector to be aggregated.</param>
        /// <param name="aggregator">When this method returns, contains the specialized aggregator.</param>
        /// <returns><b>true</b> if the specialization was successful; otherwise, <b>false</b>.</returns>
        /// <remarks>
        /// <para>
        /// This method is not meant to be called directly.
        /// </para>
        /// </remarks>
        [ContractVerification(false)]
        public override bool TrySpecialize(
            Type type, out IAggregator aggregator)
        {
            // Bridges the untyped abstract overload to the typed protected virtual one, so
            // subclasses override only the typed version.
            IAggregator<T> aggregatorT;
            bool result = TrySpecialize(type, out aggregatorT);
            aggregator = aggregatorT;
            return result;
        }

        /// <summary>
        /// Specializes the aggregator group to the specified type.
        /// </summary>
        /// <param name="type">The run-time type of the vector to be aggregated.</param>
        /// <returns>The specialized aggregator.</returns> <remarks> <para> This method is not
        /// meant to be called directly. </para> </remarks>
        public IAggregator<T> Specialize(Type type)
        {
            // Unlike Specialize<U>, this never throws: an unsupported type yields the shared
            // OtherAggregator<T>.Instance fallback.
            IAggregator<T> result;
            if (!TrySpecialize(type, out result))
            {
                return OtherAggregator<T>.Instance;
            }
            return result;
        }

        /// <summary>
        /// Returns a specialized version of the aggregator.
        /// </summary>
        /// <typeparam name="U">The type of the values that will be aggregated.</typeparam>
        /// <param name="aggregator">When this method
        /// returns <b>true</b>, refers to a specialized version of the
        /// aggregator; otherwise, it is <b>null</b>.</param>
        /// <returns><b>true</b> if the specialized aggregator is
        /// available; otherwise, <b>false</b>.</returns>
        /// <remarks>
        /// <para>
        /// This method retrieves a <see cref="IAggregator&lt;T&gt;" />
        /// object that can be used to aggregate vectors whose elements are of
        /// type <b>U</b>.
        /// </para>
        /// <para>
        /// This method will return <b>false</b> if the aggregator is not
        /// available for the specified type.
        /// </para>
        /// </remarks>
        public bool TrySpecialize<U>(out IAggregator<T> aggregator)
        {
            // CompareExchange ensures that concurrent first callers all end up using one
            // dictionary; the losing thread's dictionary is discarded.
            if (aggregators == null)
            {
                Interlocked.CompareExchange(ref aggregators,
                    new Dictionary<Type, IAggregator<T>>(), null);
            }
            // Reads and writes of the dictionary are made under a lock on the dictionary itself.
            bool found;
            lock (aggregators)
            {
                found = aggregators.TryGetValue(typeof(U), out aggregator);
            }
            if (!found)
            {
                // Only successful specializations are stored, so the cache never holds a null
                // entry.
                if (!TrySpecialize(typeof(U), out aggregator))
                {
                    aggregator = null;
                    return false;
                }
                // The indexer overwrites rather than adds, so two threads specializing the same
                // type at once do not throw on a duplicate key.
                lock (aggregators)
                {
                    aggregators[typeof(U)] = aggregator;
                }
            }
            return true;
        }

        /// <summary>
        /// Specializes the aggregator group to the specified type.
        /// </summary>
        /// <typeparam name="U">The type of the values that will be aggregated.</typeparam>
        /// <returns>The specialized aggregator.</returns>
        /// <remarks>
        /// <para>
        /// This method is not meant to be called directly.
        /// </para>
        /// </remarks>
        public Aggregator<U, T> Specialize<U>()
        {
            // Throws instead of falling back, because callers of this overload need a concrete
            // Aggregator<U, T>.
            Aggregator<U, T> result;
            if (!TrySpecialize(out result))
            {
                throw new System.InvalidOperationException(
                    "The aggregator is not available for the specified type.");
            }
            return result;
        }

        /// <summary>
        /// Returns a specialized version of the aggregator.
        /// </summary>
        /// <typeparam name="U">The type of the values that will be aggregated.</typeparam>
        /// <param name="aggregator">When this method
        /// returns <b>true</b>, refers to a specialized version of the
        /// aggregator; otherwise, it is <b>null</b>.</param>
        /// <returns><b>true</b> if the specialized aggregator is
        /// available; otherwise, <b>false</b>.</returns>
        /// <remarks>
        /// <para>
        /// This method retrieves a <see cref="Extreme.Collections.IAggregator&lt;T&gt;" /> object that
        /// can be used to aggregate vectors whose elements are of
        /// type <b>U</b>.
        /// </para>
        /// <para>
        /// This method will return <b>false</b> if the aggregator is not
        /// available for the specified type.
        /// </para>
        /// </remarks>
        public bool TrySpecialize<U>(out Aggregator<U, T> aggregator)
        {
            // This calls the protected virtual overload directly, so it bypasses the aggregators
            // cache and specializes again on every call.
            IAggregator<T> t;
            if (TrySpecialize(typeof(U), out t))
            {
                // Explicit cast: an override that returns an IAggregator<T> that is not an
                // Aggregator<U, T> for the same U throws InvalidCastException here.
                aggregator = (Aggregator<U, T>)t;
                return true;
            }
            aggregator = null;
            return false;
        }

        /// <summary>
        /// Specializes the function to the specified type.
        /// </summary>
        /// <param name="type">The run-time type of the vector to be aggregated.</param>
        /// <param name="aggregator">When this method returns, contains the specialized aggregator.</param>
        /// <returns><b>true</b> if the specialization was successful; otherwise, <b>false</b>.</returns>
        /// <remarks>
        /// <para>
        /// This method is not meant to be called directly.
        /// </para>
        /// </remarks>
        [ContractVerification(false)]
        protected virtual bool TrySpecialize(Type type, out IAggregator<T> aggregator)
        {
            // Base implementation supports no types; derived groups override this to supply
            // aggregators per element type.
            aggregator = null;
            return false;
        }

        /// <summary>
        /// Aggregates the values of the specified vector.
        /// </summary>
        /// <param name="values">The vector to aggregate.</param>
        /// <param name="result">When this method returns, contains the result.</param>
        /// <returns><b>true</b> if the aggregation is successful; otherwise, <b>false</b>.</returns>
        /// <typeparam name="U">The element type of the value vector.</typeparam>
        /// <remarks>
        /// <para>
        /// This method can throw an exception if the function is not defined for the specified type.
        /// </para>
        /// </remarks>
        public bool TryAggregate<U>(
            IVector values, out T result)
        {
            // values.As<U>() reinterprets the untyped vector with element type U, so U must match
            // the vector's actual element type.
            return Specialize<U>().TryAggregate(values.As<U>(), out result);
        }

        /// <summary>
        /// Aggregates the values of the specified vector.
        /// </summary>
        /// <param name="values">The vector to aggregate.</param>
        /// <param name="indexes">A vector of integers specifying the elements of <paramref name="values"/>
        /// that should be processed.</param>
        /// <param name="length">The number of elements in <paramref name="indexes"/> that should
        /// be processed.</param>
        /// <param name="result">When this method returns, contains the result.</param>
        /// <returns><b>true</b> if the aggregation is successful; otherwise, <b>false</b>.</returns>
        /// <typeparam name="U">The element type of the value vector.</typeparam>
        /// <remarks>
        /// <para>
        /// This method can throw an exception if the function is not defined for the specified type.
        /// </para>
        /// </remarks>
        public bool TryAggregate<U>(
            IVector values, Array1D<Int32> indexes, Int32 length, out T result)
        {
            return Specialize<U>().TryAggregate(values.As<U>(),
                indexes, length, out result);
        }

        /// <summary>
        /// Aggregates a subset of the values of the specified vector.
        /// </summary>
        /// <param name="values">The vector to aggregate.</param>
        /// <param name="startIndex">The index of the first element to aggregate.</param>
        /// <param name="endIndex">The index of the last element to aggregate.</param>
        /// <param name="result">When this method returns, contains the result.</param>
        /// <returns><b>true</b> if the aggregation is successful; otherwise, <b>false</b>.</returns>
        /// <typeparam name="U">The element type of the value vector.</typeparam>
        /// <remarks>
        /// <para>
        /// This method can throw an exception if the function is not defined for the specified type.
        /// </para>
        /// <para>
        /// <paramref name="startIndex"/> and <paramref name="endIndex"/> are not checked against
        /// the length of the vector. It is the responsibility of the calling method to guarantee
        /// that all indexes in the range <paramref name="startIndex"/>
        /// to <paramref name="endIndex"/> inclusive are valid.
        /// </para>
        /// </remarks>
        public bool TryAggregate<U>(
            IVector values, Int32 startIndex, Int32 endIndex, out T result)
        {
            return Specialize<U>().TryAggregate(values.As<U>(),
                startIndex, endIndex, out result);
        }

        /// <summary>
        /// Aggregated the specified vector by group, and stores the result into a vector.
        /// </summary>
        /// <typeparam name="U">The element type of the value vector.</typeparam>
        /// <param name="values">A vector containing the values to aggregate.</param>
        /// <param name="grouping">An object describing the layout of the vector.</param>
        /// <param name="result">A vector to which the result is written.</param>
        /// <returns>A vector containing the result of the aggregation.</returns>
        /// <remarks>
        /// <para>
        /// If the <see cref="EmptyGroupsHaveValue"/>
        /// property is <b>false</b>, empty groups produce a missing value as a result.
        /// If the <see cref="EmptyGroupsHaveValue"/>
        /// property is <b>true</b>, then the result of aggregating an empty group
        /// depends on the actual aggregator. For example, the result of running the <b>Length</b>
        /// aggregator on an empty group is a value of zero.
        /// </para>
        /// </remarks>
        public IVector AggregateInto<U>(IVector values, IGrouping grouping, IVector result)
        {
            // A null result is passed through as null, leaving allocation of the output vector to
            // the specialized aggregator.
            return Specialize<U>().AggregateInto(values.As<U>(),
                grouping, result == null ? null : result.As<T>());
        }

        /// <summary>
        /// Aggregated the specified vector by group, and stores the result into a vector.
        /// </summary>
        /// <typeparam name="U">The element type of the value vector.</typeparam>
        /// <param name="values">A vector containing the values to aggregate.</param>
        /// <param name="grouping">An object describing the layout of the vector.</param>
        /// <param name="result">A vector to which the result is written.</param>
        /// <returns>A vector containing the result of the aggregation.</returns>
        /// <remarks>
        /// <para>
        /// If the <see cref="AggregatorGroup.EmptyGroupsHaveValue"/>
        /// property is <b>false</b>, empty groups produce a missing value as a result.
        /// If the <see cref="AggregatorGroup.EmptyGroupsHaveValue"/>
        /// property is <b>true</b>, then the result of aggregating an empty group
        /// depends on the actual aggregator. For example, the result of running the <b>Length</b>
        /// aggregator on an empty group is a value of zero.
        /// </para>
        /// </remarks>
        public Vector<T> AggregateInto<U>(IVector values, IGrouping grouping, Vector<T> result)
        {
            return Specialize<U>().AggregateInto(values.As<U>(),
                grouping, result);
        }

        /// <summary>
        /// Aggregated the specified vector.
        /// </summary>
        /// <typeparam name="U">The element type of the value vector.</typeparam>
        /// <param name="values">A vector containing the values to aggregate.</param>
        /// <param name="checkForMissingValues">Specifies whether a check for missing values
        /// should be performed.
        /// </param>
        /// <param name="result">The aggregated value. If <paramref name="checkForMissingValues"/>
        /// is <b>true</b>, and <paramref name="values"/> contain any missing values,
        /// this value is a missing value.
        /// </param>
        /// <returns><b>true</b> if the aggregation was successful; otherwise, <b>false</b>.</returns>
        /// <remarks>
        /// <para>
        /// The functions is evaluated over the whole vector.
        /// </para>
        /// <para>
        /// If <paramref name="checkForMissingValues"/> is <b>false</b>, the result
        /// value may not be a missing value, but its actual value is undefined.
        /// </para>
        /// <para>
        /// If the <b>Length</b> aggregator is specified, the result will be*not* a missing
        /// value, even if <paramref name="checkForMissingValues"/> is <b>true</b>, and
        /// the values contain missing values.
        /// </para>
        /// </remarks>
        public bool TryAggregate<U>(IEnumerable<U> values, Boolean checkForMissingValues, out T result)
        {
            return Specialize<U>().TryAggregate(values,
                checkForMissingValues, out result);
        }

        /// <summary>
        /// Aggregated the specified vector.
        /// </summary>
        /// <typeparam name="U">The element type of the value vector.</typeparam>
        /// <param name="values">A vector containing the values to aggregate.</param>
        /// <returns>The aggregated value.</returns>
        /// <remarks>
        /// <para>
        /// The functions is evaluated over the whole vector.
        /// </para>
        /// <para>
        /// This function does not check whether <paramref name="values"/> contains
        /// any missing values, and fails unpredictably if it does.
        /// </para>
        /// </remarks>
        public T Aggregate<U>(Vector<U> values)
        {
            T result;
            // The success flag is ignored, so a failed aggregation returns whatever the aggregator
            // left in result.
            Boolean b = Specialize<U>().TryAggregate(values, out result);
            return result;
        }

        /// <summary>
        /// Aggregates the values of the specified vector.
        /// </summary>
        /// <typeparam name="U">The element type of the value vector.</typeparam>
        /// <param name="values">A vector containing the values to aggregate.</param>
        /// <param name="result">When this method returns, contains the result.</param>
        /// <returns><b>true</b> if the aggregation is successful; otherwise, <b>false</b>.</returns>
        public bool TryAggregate<U>(Vector<U> values, out T result)
        {
            return Specialize<U>().TryAggregate(values, out result);
        }

        /// <summary>
        /// Aggregates the values of the specified vector.
        /// </summary>
        /// <typeparam name="U">The element type of the value vector.</typeparam>
        /// <param name="values">The vector to aggregate.</param>
        /// <param name="indexes">A vector of integers specifying the elements of <paramref name="values"/>
        /// that should be processed.</param>
        /// <param name="length">The number of elements in <paramref name="indexes"/> that should
        /// be processed.</param>
        /// <param name="result">When this method returns, contains the result.</param>
        /// <returns><b>true</b> if the aggregation is successful; otherwise, <b>false</b>.</returns>
        public bool TryAggregate<U>(Vector<U> values, Array1D<Int32> indexes, Int32 length, out T result)
        {
            return Specialize<U>().TryAggregate(values, indexes, length, out result);
        }

        /// <summary>
        /// Aggregates a subset of the values of the specified vector.
        /// </summary>
        /// <typeparam name="U">The element type of the value vector.</typeparam>
        /// <param name="values">The vector to aggregate.</param>
        /// <param name="startIndex">The index of the first element to aggregate.</param>
        /// <param name="endIndex">The index of the last element to aggregate.</param>
        /// <param name="result">When this method returns, contains the result.</param>
        /// <returns><b>true</b> if the aggregation is successful; otherwise, <b>false</b>.</returns>
        /// <remarks>
        /// <para>
        /// <paramref name="startIndex"/> and <paramref name="endIndex"/> are not checked against
        /// the length of the vector. It is the responsibility of the calling method to guarantee
        /// that all indexes in the range <paramref name="startIndex"/>
        /// to <paramref name="endIndex"/> inclusive are valid.
        /// </para>
        /// </remarks>
        public bool TryAggregate<U>(
            Vector<U> values, Int32 startIndex, Int32 endIndex, out T result)
        {
            return Specialize<U>().TryAggregate(values,
                startIndex, endIndex, out result);
        }

        /// <summary>
        /// Aggregated the specified vector by group, and returns the result in a new vector.
        /// </summary>
        /// <typeparam name="U">The element type of the value vector.</typeparam>
        /// <param name="values">A vector containing the values to aggregate.</param>
        /// <param name="grouping">An object describing the layout of the vector.</param>
        /// <returns>A vector containing the result of the aggregation.</returns>
        public Vector<T> Aggregate<U>(Vector<U> values, IGrouping grouping)
        {
            // Passing null as the result asks the aggregator to allocate a new output vector.
            return Specialize<U>().AggregateInto(values,
                grouping, null);
        }

        /// <summary>
        /// Aggregated the specified vector by group, and stores the result into a vector.
        /// </summary>
        /// <typeparam name="U">The element type of the value vector.</typeparam>
        /// <param name="values">A vector containing the values to aggregate.</param>
        /// <param name="levels">An array of integers containing the starting index
        /// for each level in <paramref name="values"/>.</param>
        /// <param name="result">A vector to which the result is written.</param>
        /// <returns>A vector containing the result of the aggregation.</returns>
        public Vector<T> AggregateInto<U>(Vector<U> values, Int32[] levels, Vector<T> result)
        {
            return Specialize<U>().AggregateInto(values, levels, result);
        }

        /// <summary>
        /// Aggregated the specified vector by group, and stores the result into a vector.
        /// </summary>
        /// <typeparam name="U">The element type of the value vector.</typeparam>
        /// <param name="values">A vector containing the values to aggregate.</param>
        /// <param name="grouping">An object describing the layout of the vector.</param>
        /// <param name="result">A vector to which the result is written.</param>
        /// <returns>A vector containing the result of the aggregation.</returns>
        public Vector<T> AggregateInto<U>(
            Vector<U> values, IGrouping grouping, Vector<T> result)
        {
            // Unlike the IVector overloads, this sends the work through the grouping, which drives
            // the specialized aggregator.
            return grouping.AggregateInto<U, T>(values,
                Specialize<U>(), result);
        }

        /// <summary>
        /// Wraps a single delegate as a group. Its name is the fixed string "&lt;fun&gt;".
        /// </summary>
        internal class SimpleFunctionAggregatorGroup<A> : AggregatorGroup<T>
        {
            /// <summary>
            /// Kept so that aggregators for element types other than A can be built from the same
            /// delegate.
            /// </summary>
            Func<Vector<A>, T> function;
            /// <summary>
            /// Built once in the constructor and returned for every request for type A.
            /// </summary>
            Aggregator<A, T>.SimpleFunctionAggregator specializedForA;

            public SimpleFunctionAggregatorGroup(Func<Vector<A>, T> function)
                : base("<fun>")
            {
                this.function = function;
                specializedForA = new Aggregator<A, T>.SimpleFunctionAggregator(function);
            }

            protected override bool TrySpecialize(Type type, out IAggregator<T> aggregator)
            {
                // Requests for A reuse the prebuilt aggregator. Any other type gets a new
                // UnspecializedSimpleAggregator instance on each call.
                if (type == typeof(A))
                {
                    aggregator = specializedForA;
                }
                else
                {
                    // The nested generic type inherits T and A from its enclosing types, so its
                    // generic arguments are listed in order T, A, then the requested element type.
                    var aggregatorType = typeof(UnspecializedSimpleAggregator<>)
                        .MakeGenericType(typeof(T), typeof(A), type);
                    aggregator = (IAggregator<T>)Activator.CreateInstance(aggregatorType,
                        function);
                }
                // Always reports success, so Specialize on this group never throws and never falls
                // back to OtherAggregator.
                return true;
            }

            /// <summary>
            /// Aggregator for an element type T2 other than A. It stores the delegate over A but
            /// adds no aggregation members of its own.
            /// </summary>
            class UnspecializedSimpleAggregator<T2> : Aggregator<T2, T>
            {
                Func<Vector<A>, T> function;
                public UnspecializedSimpleAggregator(Func<Vector<A>, T> function)
                {
                    this.function = function;
                }
            }
        }
    }
}
