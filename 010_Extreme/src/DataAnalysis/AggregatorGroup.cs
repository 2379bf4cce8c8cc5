/*
 * Groups related aggregators under one name and picks, for each element type, a concrete
 * aggregator that does the work. AggregatorGroup is the untyped base, and subclasses answer
 * TrySpecialize(Type) with an IAggregator for a given element type. TypePreservingAggregatorGroup
 * serves aggregations whose result type equals the element type, while AggregatorGroup<T> fixes
 * the result type T and accepts any element type U. Both forward their Aggregate, TryAggregate and
 * AggregateInto overloads to the specialized aggregator, converting an IVector input with As
 * first. The nested Aggregator<A> wraps one function over Vector<A> and adapts it to other element
 * types by converting the input.
 */
namespace Extreme.DataAnalysis
{
    using Extreme.Collections;
    using Extreme.Mathematics;
    using System;
    using System.Collections.Generic;
    using System.Threading;

    public abstract class AggregatorGroup
    {
        string _name;

        /// <summary>
        /// Implementations put the concrete aggregator for elements of the given type in aggregator
        /// and return false when that type is not supported.
        /// </summary>
        public abstract bool TrySpecialize(Type type, out IAggregator aggregator);

        protected AggregatorGroup(string name)
        {
            _name = name;
        }

        public string Name
        { get { return _name; } }

        /// <summary>
        /// The base reports that a group with no rows yields no value; subclasses override this to
        /// say an empty group still has an aggregate.
        /// </summary>
        public virtual bool EmptyGroupsHaveValue
        { get { return false; } }
    }

    public abstract class TypePreservingAggregatorGroup : AggregatorGroup
    {
        /// <summary>
        /// Cache of specialized aggregators keyed by element type, created on first use; only
        /// TrySpecialize&lt;T&gt;(out IAggregator&lt;T&gt;) reads or fills it.
        /// </summary>
        Dictionary<Type, IAggregator> _typedAggregatorDictionary;

        protected TypePreservingAggregatorGroup(string name) : base(name) { }

        /// <summary>
        /// Returns a typed version of this aggregator.
        /// </summary>
        public bool TrySpecialize<T>(out IAggregator<T> aggregator)
        {
            // Lazy creation: CompareExchange installs a new dictionary only if the field is still
            // null, so when two threads race exactly one instance wins and the other is discarded.
            if (_typedAggregatorDictionary == null)
                Interlocked.CompareExchange(ref _typedAggregatorDictionary,
                    new Dictionary<Type, IAggregator>(), null);

            IAggregator genericAggregator;

            // Dictionary is not safe for concurrent writes, so the lookup and the insert run
            // together under a lock on the shared cache instance.
            lock (_typedAggregatorDictionary)
            if (!_typedAggregatorDictionary.TryGetValue(typeof(T),
                out genericAggregator))
            {
                // Only successful specializations are stored, so an unsupported type is asked for
                // again on every call.
                if (TrySpecialize(typeof(T), out genericAggregator))
                    _typedAggregatorDictionary[typeof(T)] = genericAggregator;
                else
                {
                    aggregator = null;
                    return false;
                }
            }

            // The cached entry is handed out through an as-cast, so the caller gets it as
            // IAggregator<T> only when the object implements that interface.
            aggregator = genericAggregator as IAggregator<T>;
            return true;
        }

        /// <summary>
        /// Returns an aggregator that aggregates values of type T into an
        /// aggregate value of type T.
        /// </summary>
        /// <typeparam name="T">The generic type of both the aggregate
        /// value and the vector to be aggregated.</typeparam>
        public Aggregator<T, T> Specialize<T>()
        {
            Aggregator<T, T> aggregator;

            // This resolves to the Aggregator<T, T> overload below, which calls
            // TrySpecialize(Type) directly and does not use the cache.
            if (!TrySpecialize<T>(out aggregator))
                throw new InvalidOperationException(
                    "The aggregator is not available for the specified type.");

            return aggregator;
        }

        public bool TrySpecialize<T>(out Aggregator<T, T> aggregator)
        {
            IAggregator generic;

            if (TrySpecialize(typeof(T), out generic))
            {
                // The as-cast yields the aggregator only when the specialized object is an
                // Aggregator<T, T>.
                aggregator = generic as Aggregator<T, T>;
                return true;
            }

            aggregator = null;
            return false;
        }

        public bool TryAggregate<T>(IVector values, out T result)
        {
            // values.As<T>() gives the untyped vector element type T before the call; Specialize
            // throws InvalidOperationException first if T is not supported.
            return Specialize<T>().TryAggregate(values.As<T>(), out result);
        }

        public bool TryAggregate<T>(IVector values, Array1D<Int32> indexes,
            Int32 length, out T result)
        {
            return Specialize<T>().TryAggregate(values.As<T>(), indexes,
                length, out result);
        }

        public bool TryAggregate<T>(IVector values, Int32 startIndex,
            Int32 endIndex, out T result)
        {
            return Specialize<T>().TryAggregate(values.As<T>(), startIndex,
                endIndex, out result);
        }

        public IVector AggregateInto<T>(IVector values, IGrouping grouping,
            IVector result)
        {
            // A null result stays null through the ?. operator, leaving the aggregator to supply
            // the output vector.
            return Specialize<T>().AggregateInto(values.As<T>(), grouping,
                result?.As<T>());
        }

        public Vector<T> AggregateInto<T>(IVector values, IGrouping grouping,
            Vector<T> result)
        {
            return Specialize<T>().AggregateInto(values.As<T>(), grouping, result);
        }

        public bool TryAggregate<T>(IEnumerable<T> values,
            Boolean checkForMissingValues, out T result)
        {
            return Specialize<T>().TryAggregate(values, checkForMissingValues,
                out result);
        }

        public T Aggregate<T>(Vector<T> values)
        {
            T result;
            // The boolean from TryAggregate is discarded, so the caller gets whatever the
            // aggregator wrote to result, successful or not.
            Specialize<T>().TryAggregate(values, out result);
            return result;
        }

        public bool TryAggregate<T>(Vector<T> values, out T result)
        {
            return Specialize<T>().TryAggregate(values, out result);
        }

        public bool TryAggregate<T>(Vector<T> values, Array1D<Int32> indexes,
            Int32 length, out T result)
        {
            return Specialize<T>().TryAggregate(values, indexes, length,
                out result);
        }

        public bool TryAggregate<T>(Vector<T> values, Int32 startIndex,
            Int32 endIndex, out T result)
        {
            return Specialize<T>().TryAggregate(values, startIndex, endIndex,
                out result);
        }

        public Vector<T> Aggregate<T>(Vector<T> values, IGrouping grouping)
        {
            // Passing null as the result leaves allocation of the output vector to AggregateInto.
            return Specialize<T>().AggregateInto(values, grouping, null);
        }

        public Vector<T> AggregateInto<T>(Vector<T> values, Int32[] levels,
            Vector<T> result)
        {
            return Specialize<T>().AggregateInto(values, levels, result);
        }

        public Vector<T> AggregateInto<T>(Vector<T> values, IGrouping grouping,
            Vector<T> result)
        {
            // Unlike the levels overload, control here passes to the grouping, which receives the
            // specialized aggregator and drives it over its groups.
            return grouping.AggregateInto(values, Specialize<T>(), result);
        }
    }

    /// <summary>
    /// Variant whose aggregate always has type T, whatever the element type of the input.
    /// </summary>
    public class AggregatorGroup<T> : AggregatorGroup
    {
        /// <summary>
        /// Per-element-type cache of aggregators, read and filled only by
        /// TrySpecialize&lt;U&gt;(out IAggregator&lt;T&gt;).
        /// </summary>
        Dictionary<Type, IAggregator<T>> _typedAggregatorDictionary;

        protected AggregatorGroup(string name) : base(name) { }

        public bool TryAggregate(IVector values, out T result)
        {
            // Preset so that an unsupported element type returns false with result equal to
            // default(T).
            result = default(T);
            IAggregator<T> aggregator;
            // The runtime element type of the vector picks the aggregator; this call resolves to
            // the protected virtual overload and bypasses the cache.
            if (TrySpecialize(values.ElementType, out aggregator))
                return aggregator.TryAggregate(values, out result);

            return false;
        }

        public bool TryAggregate(IVector values, Array1D<Int32> indexes,
            Int32 length, out T result)
        {
            result = default(T);
            IAggregator<T> aggregator;
            if (TrySpecialize(values.ElementType, out aggregator))
                return aggregator.TryAggregate(values, indexes,
                    length, out result);

            return false;
        }

        public bool TryAggregate(IVector values, Int32 startIndex,
            Int32 endIndex, out T result)
        {
            result = default(T);
            IAggregator<T> aggregator;
            if (TrySpecialize(values.ElementType, out aggregator))
                return aggregator.TryAggregate(values, startIndex,
                    endIndex, out result);

            return false;
        }

        public Vector<T> AggregateInto(IVector values, IGrouping grouping,
            Vector<T> result)
        {
            IAggregator<T> aggregator;

            // Unlike the TryAggregate overloads, an unsupported element type here throws instead
            // of returning false.
            if (!TrySpecialize(values.ElementType, out aggregator))
                throw new InvalidOperationException();

            return aggregator.AggregateInto(values, grouping, result);
        }

        /// <summary>
        /// Bridges the untyped base contract to the typed virtual below; overload resolution on the
        /// IAggregator&lt;T&gt; out parameter selects that method.
        /// </summary>
        public override bool TrySpecialize(Type type, out IAggregator aggregator)
        {
            IAggregator<T> generic;
            Boolean returnValue = TrySpecialize(type, out generic);
            aggregator = generic;
            return returnValue;
        }

        public IAggregator<T> Specialize(Type type)
        {
            IAggregator<T> aggregator;

            // On failure this returns the shared NullAggregator<T>.Instance rather than null or an
            // exception.
            if (!TrySpecialize(type, out aggregator))
                return NullAggregator<T>.Instance;

            return aggregator;
        }

        /// <summary>
        /// Returns a typed aggregator for type U.
        /// </summary>
        public bool TrySpecialize<U>(out IAggregator<T> aggregator)
        {
            // Same lazy, race-tolerant creation as in TypePreservingAggregatorGroup: the first
            // dictionary to be installed is kept.
            if (_typedAggregatorDictionary == null)
                Interlocked.CompareExchange(ref _typedAggregatorDictionary,
                    new Dictionary<Type, IAggregator<T>>(), null);

            lock (_typedAggregatorDictionary)
            if (!_typedAggregatorDictionary.TryGetValue(typeof(U), out aggregator))
            {
                // Unsupported types are not cached, so the virtual is consulted again on later
                // calls.
                if (TrySpecialize(typeof(U), out aggregator))
                    _typedAggregatorDictionary[typeof(U)] = aggregator;
                else
                {
                    aggregator = null;
                    return false;
                }
            }

            return true;
        }

        public Aggregator<U, T> Specialize<U>()
        {
            Aggregator<U, T> aggregator;

            if (!TrySpecialize<U>(out aggregator))
                throw new InvalidOperationException(
                    "The aggregator is not available for the specified type.");

            return aggregator;
        }

        public bool TrySpecialize<U>(out Aggregator<U, T> aggregator)
        {
            IAggregator<T> generic;

            if (TrySpecialize(typeof(U), out generic))
            {
                // A direct cast, so an aggregator that is not an Aggregator<U, T> raises
                // InvalidCastException here instead of returning false.
                aggregator = (Aggregator<U, T>)generic;
                return true;
            }            

            aggregator = null;
            return false;
        }

        /// <summary>
        /// The base supports no element type; subclasses such as Aggregator&lt;A&gt; override it.
        /// </summary>
        protected virtual bool TrySpecialize(Type type, out IAggregator<T> aggregator)
        {
            aggregator = null;
            return false;
        }

        public bool TryAggregate<U>(IVector values, out T result)
        {
            return Specialize<U>().TryAggregate(values.As<U>(), out result);
        }

        public bool TryAggregate<U>(IVector values, Array1D<Int32> indexes,
            Int32 length, out T result)
        {
            return Specialize<U>().TryAggregate(values.As<U>(), indexes,
                length, out result);
        }

        public bool TryAggregate<U>(IVector values, Int32 startIndex,
            Int32 endIndex, out T result)
        {
            return Specialize<U>().TryAggregate(values.As<U>(), startIndex,
                endIndex, out result);
        }

        public IVector AggregateInto<U>(IVector values, IGrouping grouping,
            IVector result)
        {
            // The output is viewed as T, the fixed result type, while the input is converted to
            // the element type U.
            return Specialize<U>().AggregateInto(values.As<U>(), grouping,
                result?.As<T>());
        }

        public Vector<T> AggregateInto<U>(IVector values, IGrouping grouping,
            Vector<T> result)
        {
            return Specialize<U>().AggregateInto(values.As<U>(), grouping, result);
        }

        public bool TryAggregate<U>(IEnumerable<U> values,
            Boolean checkForMissingValues, out T result)
        {
            return Specialize<U>().TryAggregate(values, checkForMissingValues,
                out result);
        }

        public T Aggregate<U>(Vector<U> values)
        {
            T result;
            // The success flag is dropped, so the caller receives whatever value the aggregator
            // wrote.
            Specialize<U>().TryAggregate(values, out result);
            return result;
        }

        public bool TryAggregate<U>(Vector<U> values, out T result)
        {
            return Specialize<U>().TryAggregate(values, out result);
        }

        public bool TryAggregate<U>(Vector<U> values, Array1D<Int32> indexes,
            Int32 length, out T result)
        {
            return Specialize<U>().TryAggregate(values, indexes, length,
                out result);
        }

        public bool TryAggregate<U>(Vector<U> values, Int32 startIndex,
            Int32 endIndex, out T result)
        {
            return Specialize<U>().TryAggregate(values, startIndex, endIndex,
                out result);
        }

        public Vector<T> Aggregate<U>(Vector<U> values, IGrouping grouping)
        {
            return Specialize<U>().AggregateInto(values, grouping, null);
        }

        public Vector<T> AggregateInto<U>(Vector<U> values, Int32[] levels,
            Vector<T> result)
        {
            return Specialize<U>().AggregateInto(values, levels, result);
        }

        public Vector<T> AggregateInto<U>(Vector<U> values, IGrouping grouping,
            Vector<T> result)
        {
            return grouping.AggregateInto(values, Specialize<U>(), result);
        }

        /// <summary>
        /// Wraps a single function from Vector&lt;A&gt; to T; every element type is accepted, so
        /// its TrySpecialize always returns true.
        /// </summary>
        internal class Aggregator<A> : AggregatorGroup<T>
        {
            Func<Mathematics.Vector<A>, T> _function;
            Extreme.DataAnalysis.Aggregator<A, T>.FunctionAggregator _aggregator;

            public Aggregator(string name, Func<Vector<A>, T> function) : base(name)
            {
                _function = function;
                // A prebuilt aggregator for the native element type A, reused on every request for
                // A.
                _aggregator = new Extreme.DataAnalysis.Aggregator<A, T>.FunctionAggregator(function);
            }

            protected override bool TrySpecialize(Type type, out IAggregator<T> aggregator)
            {
                // Input already of element type A goes straight to the prebuilt function
                // aggregator.
                if (type == typeof(A))
                    aggregator = _aggregator;
                else
                {
                    // The open nested type takes the type parameters of all enclosing types in
                    // order, T then A, and then its own T2, which is the requested element type; a
                    // new instance is created by reflection on each call.
                    Type aggregatorType = typeof(AggregatorGroup<>.Aggregator<>.TypedAggregator<>).MakeGenericType(typeof(T),
                        typeof(A), type);
                    aggregator = (IAggregator<T>)Activator.CreateInstance(
                        aggregatorType, _function);
                }

                return true;
            }

            class TypedAggregator<T2> : Extreme.DataAnalysis.Aggregator<T2, T>
            {
                Func<Mathematics.Vector<A>, T> _function;

                public TypedAggregator(Func<Vector<A>, T> function)
                {
                    _function = function;                    
                }

                public override bool TryAggregate(Vector<T2> values, out T result)
                {
                    // The input is converted to element type A so the single stored function
                    // serves every T2; this always reports success.
                    result = _function(values.As<A>());
                    return true;
                }
            }
        }
    }
}
