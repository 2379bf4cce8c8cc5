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
    public abstract class Aggregator2Group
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
            Type type, out IAggregator2 aggregator);

        /// <summary>
        /// Creates a new <see cref="Aggregator2Group"/> instance.
        /// </summary>
        /// <param name="name">The type of statistic handled by this group.</param>
        protected Aggregator2Group(String name)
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
    public class Aggregator2Group<T> : Aggregator2Group
    {
        /// <summary>
        /// Cache of specialized pair aggregators keyed by element type. It is filled lazily, and
        /// failed types are not cached.
        /// </summary>
        Dictionary<Type, IAggregator2<T>> aggregators;

        /// <summary>
        /// Creates a new <see cref="Aggregator2Group{T}"/> instance.
        /// </summary>
        /// <param name="name">The type of statistic handled by this group.</param>
        protected Aggregator2Group(String name)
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
        public override Boolean TrySpecialize(
            Type type, out IAggregator2 aggregator)
        {
            // Forwards the untyped request to the typed protected overload.
            IAggregator2<T> aggregatorT;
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
        public IAggregator2<T> Specialize(Type type)
        {
            // Returns the shared OtherAggregator2<T>.Instance fallback instead of throwing when
            // the type is unsupported.
            IAggregator2<T> result;
            if (!TrySpecialize(type, out result))
            {
                return OtherAggregator2<T>.Instance;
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
        /// This method retrieves a <see cref="IAggregator2&lt;T&gt;" />
        /// object that can be used to aggregate vectors whose elements are of
        /// type <b>U</b>.
        /// </para>
        /// <para>
        /// This method will return <b>false</b> if the aggregator is not
        /// available for the specified type.
        /// </para>
        /// </remarks>
        public bool TrySpecialize<U>(out IAggregator2<T> aggregator)
        {
            // CompareExchange ensures that only one dictionary is published when several threads
            // reach the first call together.
            if (aggregators == null)
            {
                Interlocked.CompareExchange(ref aggregators,
                    new Dictionary<Type, IAggregator2<T>>(), null);
            }
            // Dictionary reads and writes after creation are synchronized on the dictionary.
            lock (aggregators)
            {
                if (!aggregators.TryGetValue(typeof(U), out aggregator))
                {
                    // Only successful specializations are stored, so no null values are cached.
                    if (!TrySpecialize(typeof(U), out aggregator))
                    {
                        aggregator = null;
                        return false;
                    }
                    aggregators[typeof(U)] = aggregator;
                }
            }
            return true;
        }

        #region Specialize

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
        public Aggregator2<U, T> Specialize<U>()
        {
            // Throws InvalidOperationException when specialization fails, unlike Specialize(Type).
            Aggregator2<U, T> result;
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
        /// This method retrieves a <see cref="Extreme.Collections.IAggregator2&lt;T&gt;" /> object that
        /// can be used to aggregate vectors whose elements are of
        /// type <b>U</b>.
        /// </para>
        /// <para>
        /// This method will return <b>false</b> if the aggregator is not
        /// available for the specified type.
        /// </para>
        /// </remarks>
        public bool TrySpecialize<U>(out Aggregator2<U, T> aggregator)
        {
            // Goes straight to the protected virtual overload, so the cache is not consulted.
            IAggregator2<T> t;
            if (TrySpecialize(typeof(U), out t))
            {
                // Throws InvalidCastException if the override returns an aggregator of another
                // element type.
                aggregator = (Aggregator2<U, T>)t;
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
        protected virtual bool TrySpecialize(Type type, out IAggregator2<T> aggregator)
        {
            // No types are supported by default; derived groups override this.
            aggregator = null;
            return false;
        }
        #endregion

        #region TryAggregate
        /// <summary>
        /// Aggregates the values of the specified vector.
        /// </summary>
        /// <param name="values1">The vector containing the first element of each pair to aggregate.</param>
        /// <param name="values2">The vector containing the second element of each pair to aggregate.</param>
        /// <param name="result">When this method returns, contains the result.</param>
        /// <returns><b>true</b> if the aggregation is successful; otherwise, <b>false</b>.</returns>
        /// <typeparam name="U">The element type of the value vector.</typeparam>
        /// <remarks>
        /// <para>
        /// This method can throw an exception if the function is not defined for the specified type.
        /// </para>
        /// </remarks>
        public bool TryAggregate<U>(
            IVector values1, IVector values2, out T result)
        {
            // Both vectors are viewed with the same element type U, so pairs must share one
            // element type.
            return Specialize<U>().TryAggregate(values1.As<U>(), values2.As<U>(), out result);
        }

        /// <summary>
        /// Aggregates the values of the specified vector.
        /// </summary>
        /// <param name="values1">The vector containing the first element of each pair to aggregate.</param>
        /// <param name="values2">The vector containing the second element of each pair to aggregate.</param>
        /// <param name="indexes">A vector of integers specifying the elements of <paramref name="values1"/>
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
            IVector values1, IVector values2, Array1D<Int32> indexes, Int32 length, out T result)
        {
            return Specialize<U>().TryAggregate(values1.As<U>(), values2.As<U>(),
                indexes, length, out result);
        }

        /// <summary>
        /// Aggregates a subset of the values of the specified vector.
        /// </summary>
        /// <param name="values1">The vector containing the first element of each pair to aggregate.</param>
        /// <param name="values2">The vector containing the second element of each pair to aggregate.</param>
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
            IVector values1, IVector values2, Int32 startIndex, Int32 endIndex, out T result)
        {
            return Specialize<U>().TryAggregate(values1.As<U>(), values2.As<U>(),
                startIndex, endIndex, out result);
        }

        /// <summary>
        /// Aggregated the specified vector by group, and stores the result into a vector.
        /// </summary>
        /// <typeparam name="U">The element type of the value vectors.</typeparam>
        /// <param name="values1">The vector containing the first element of each pair to aggregate.</param>
        /// <param name="values2">The vector containing the second element of each pair to aggregate.</param>
        /// <param name="grouping">An object describing the layout of the vectors.</param>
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
        public IVector AggregateInto<U>(IVector values1, IVector values2, IGrouping grouping, IVector result)
        {
            // A null result is passed through so that the aggregator can allocate its own output
            // vector.
            return Specialize<U>().AggregateInto(values1.As<U>(), values2.As<U>(),
                grouping, result == null ? null : result.As<T>());
        }

        /// <summary>
        /// Aggregated the specified vector by group, and stores the result into a vector.
        /// </summary>
        /// <typeparam name="U">The element type of the value vector.</typeparam>
        /// <param name="values1">The vector containing the first element of each pair to aggregate.</param>
        /// <param name="values2">The vector containing the second element of each pair to aggregate.</param>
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
        public Vector<T> AggregateInto<U>(IVector values1, IVector values2, IGrouping grouping, Vector<T> result)
        {
            return Specialize<U>().AggregateInto(values1.As<U>(), values2.As<U>(),
                grouping, result);
        }

        /// <summary>
        /// Aggregated the specified vector.
        /// </summary>
        /// <typeparam name="U">The element type of the value vector.</typeparam>
        /// <param name="values1">The vector containing the first element of each pair to aggregate.</param>
        /// <param name="values2">The vector containing the second element of each pair to aggregate.</param>
        /// <param name="checkForMissingValues">Specifies whether a check for missing values
        /// should be performed.
        /// </param>
        /// <param name="result">The aggregated value. If <paramref name="checkForMissingValues"/>
        /// is <b>true</b>, and <paramref name="values1"/> or <paramref name="values2"/> contain
        /// any missing values, this value is a missing value.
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
        /// </remarks>
        public bool TryAggregate<U>(IEnumerable<U> values1, IEnumerable<U> values2, Boolean checkForMissingValues, out T result)
        {
            return Specialize<U>().TryAggregate(values1, values2,
                checkForMissingValues, out result);
        }

        /// <summary>
        /// Aggregated the specified vector.
        /// </summary>
        /// <typeparam name="U">The element type of the value vector.</typeparam>
        /// <param name="values1">The vector containing the first element of each pair to aggregate.</param>
        /// <param name="values2">The vector containing the second element of each pair to aggregate.</param>
        /// <returns>The aggregated value.</returns>
        /// <remarks>
        /// <para>
        /// The functions is evaluated over the whole vector.
        /// </para>
        /// <para>
        /// This function does not check whether <paramref name="values1"/>
        /// or <paramref name="values2"/> contains any missing values, and fails unpredictably
        /// if it does.
        /// </para>
        /// </remarks>
        public T Aggregate<U>(Vector<U> values1, Vector<U> values2)
        {
            T result;
            // The success flag is discarded; a failed aggregation still returns the out value.
            Boolean b = Specialize<U>().TryAggregate(values1, values2, out result);
            return result;
        }

        /// <summary>
        /// Aggregates the values of the specified vector.
        /// </summary>
        /// <typeparam name="U">The element type of the value vector.</typeparam>
        /// <param name="values1">The vector containing the first element of each pair to aggregate.</param>
        /// <param name="values2">The vector containing the second element of each pair to aggregate.</param>
        /// <param name="result">When this method returns, contains the result.</param>
        /// <returns><b>true</b> if the aggregation is successful; otherwise, <b>false</b>.</returns>
        public bool TryAggregate<U>(Vector<U> values1, Vector<U> values2, out T result)
        {
            return Specialize<U>().TryAggregate(values1, values2, out result);
        }

        /// <summary>
        /// Aggregates the values of the specified vector.
        /// </summary>
        /// <typeparam name="U">The element type of the value vector.</typeparam>
        /// <param name="values1">The vector containing the first element of each pair to aggregate.</param>
        /// <param name="values2">The vector containing the second element of each pair to aggregate.</param>
        /// <param name="indexes">A vector of integers specifying the elements of <paramref name="values1"/>
        /// that should be processed.</param>
        /// <param name="length">The number of elements in <paramref name="indexes"/> that should
        /// be processed.</param>
        /// <param name="result">When this method returns, contains the result.</param>
        /// <returns><b>true</b> if the aggregation is successful; otherwise, <b>false</b>.</returns>
        public bool TryAggregate<U>(Vector<U> values1, Vector<U> values2,
            Array1D<Int32> indexes, Int32 length, out T result)
        {
            return Specialize<U>().TryAggregate(values1, values2, indexes, length, out result);
        }

        /// <summary>
        /// Aggregates a subset of the values of the specified vector.
        /// </summary>
        /// <typeparam name="U">The element type of the value vector.</typeparam>
        /// <param name="values1">The vector containing the first element of each pair to aggregate.</param>
        /// <param name="values2">The vector containing the second element of each pair to aggregate.</param>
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
            Vector<U> values1, Vector<U> values2, Int32 startIndex, Int32 endIndex, out T result)
        {
            return Specialize<U>().TryAggregate(values1, values2,
                startIndex, endIndex, out result);
        }

        /// <summary>
        /// Aggregated the specified vector by group, and returns the result in a new vector.
        /// </summary>
        /// <typeparam name="U">The element type of the value vector.</typeparam>
        /// <param name="values1">The vector containing the first element of each pair to aggregate.</param>
        /// <param name="values2">The vector containing the second element of each pair to aggregate.</param>
        /// <param name="grouping">An object describing the layout of the vector.</param>
        /// <returns>A vector containing the result of the aggregation.</returns>
        public Vector<T> Aggregate<U>(Vector<U> values1, Vector<U> values2, IGrouping grouping)
        {
            // Null result means a new output vector is allocated.
            return Specialize<U>().AggregateInto(values1, values2,
                grouping, null);
        }
        #endregion

        /// <summary>
        /// Aggregated the specified vector by group, and stores the result into a vector.
        /// </summary>
        /// <typeparam name="U">The element type of the value vector.</typeparam>
        /// <param name="values1">The vector containing the first element of each pair to aggregate.</param>
        /// <param name="values2">The vector containing the second element of each pair to aggregate.</param>
        /// <param name="levels">An array of integers containing the starting index
        /// for each level in <paramref name="values1"/>.</param>
        /// <param name="result">A vector to which the result is written.</param>
        /// <returns>A vector containing the result of the aggregation.</returns>
        public Vector<T> AggregateInto<U>(Vector<U> values1, Vector<U> values2, Int32[] levels, Vector<T> result)
        {
            return Specialize<U>().AggregateInto(values1, values2, levels, result);
        }

        /// <summary>
        /// Aggregated the specified vector by group, and stores the result into a vector.
        /// </summary>
        /// <typeparam name="U">The element type of the value vector.</typeparam>
        /// <param name="values1">The vector containing the first element of each pair to aggregate.</param>
        /// <param name="values2">The vector containing the second element of each pair to aggregate.</param>
        /// <param name="grouping">An object describing the layout of the vector.</param>
        /// <param name="result">A vector to which the result is written.</param>
        /// <returns>A vector containing the result of the aggregation.</returns>
        public Vector<T> AggregateInto<U>(
            Vector<U> values1, Vector<U> values2, IGrouping grouping, Vector<T> result)
        {
            // The grouping drives iteration over groups and applies the specialized pair
            // aggregator to each one.
            return grouping.AggregateInto<U, T>(values1, values2,
                Specialize<U>(), result);
        }

        /// <summary>
        /// Wraps a two-argument delegate as a pair-aggregator group named "&lt;fun&gt;".
        /// </summary>
        internal class SimpleFunctionAggregator2Group<A> : Aggregator2Group<T>
        {
            Func<Vector<A>, Vector<A>, T> function;
            /// <summary>
            /// Prebuilt once and reused for every request for type A.
            /// </summary>
            Aggregator2<A, T>.SimpleFunctionAggregator2 specializedForA;

            public SimpleFunctionAggregator2Group(Func<Vector<A>, Vector<A>, T> function)
                : base("<fun>")
            {
                this.function = function;
                specializedForA = new Aggregator2<A, T>.SimpleFunctionAggregator2(function);
            }

            protected override bool TrySpecialize(Type type, out IAggregator2<T> aggregator)
            {
                // Type A reuses the prebuilt aggregator. Other types get a new instance built
                // through reflection on every call.
                if (type == typeof(A))
                {
                    aggregator = specializedForA;
                }
                else
                {
                    // The generic arguments are ordered T, A, then the requested type, matching
                    // the enclosing type parameters followed by T2.
                    var aggregatorType = typeof(UnspecializedSimpleAggregator2<>)
                        .MakeGenericType(typeof(T), typeof(A), type);
                    aggregator = (IAggregator2<T>)Activator.CreateInstance(aggregatorType,
                        function);
                }
                // Always succeeds, so Specialize<U> on this group never throws.
                return true;
            }

            class UnspecializedSimpleAggregator2<T2> : Aggregator2<T2, T>
            {
                Func<Vector<A>, Vector<A>, T> function;
                public UnspecializedSimpleAggregator2(Func<Vector<A>, Vector<A>, T> function)
                {
                    this.function = function;
                }
            }
        }
    }
}
