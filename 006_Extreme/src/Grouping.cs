/*
 * Internal accumulator adapters for grouped and paired aggregations. JM, VM and WM wrap a struct
 * accumulator and apply a mapping to its result only when CurrentValue is read. KM to UM and XM to
 * HN let a double accumulator take byte, integer, bool, float or decimal inputs by converting each
 * value first. The IM extensions reset an accumulator and fill it from a vector by index list or
 * inclusive range, routing missing entries to AddMissing. IN feeds vector pairs into one stored
 * accumulator and skips pairs with a missing side. EM, GM, HM and JN override TryGetAccumulator to
 * return either a mapped wrapper or the raw accumulator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.Collections;
using Extreme.DataAnalysis;
using Extreme.Mathematics;

namespace Extreme
{
    #region Auxiliary Grouping accumulator types

    #region JM

    /// <summary>
    /// Feeds values unchanged to a default-constructed struct accumulator T3. Its T2 result is
    /// converted to T1 only when CurrentValue is read, so the mapping runs once per read rather
    /// than once per added value.
    /// </summary>
    internal struct JM<A, T1, T2, T3> : IAccumulator<A, T1> where T3 : struct, IAccumulator<A, T2>
    {
        /// <summary>
        /// Held by value, so copying a JM also copies this accumulator state, and the two copies
        /// then change independently.
        /// </summary>
        private T3 inner;

        private Func<T2, T1> mapping;

        public JM(Func<T2, T1> mappingFunction)
        {
            mapping = mappingFunction;
            // new T3() on a struct gives all-default fields and runs no Reset, so a caller that
            // needs a reset state must call Reset first, as the IM helpers do.
            inner = new T3();
        }

        public void Reset()
        {
            inner.Reset();
        }

        #region IAccumulator<T2> Members

        public T1 CurrentValue
        {
            // The mapping runs on every read, so reading twice repeats its work on the same inner
            // value.
            get { return mapping(inner.CurrentValue); }
        }

        public void Add(A value)
        {
            inner.Add(value);
        }

        public void Remove(A value)
        {
            inner.Remove(value);
        }

        public void AddMissing()
        {
            inner.AddMissing();
        }

        public void RemoveMissing()
        {
            inner.RemoveMissing();
        }

        public bool HasValue
        {
            // Forwarded without mapping: whether a result exists is decided by the inner
            // accumulator alone, so the mapping never turns a missing result into a present one.
            get { return inner.HasValue; }
        }

        #endregion
    }

    #endregion

    #region EM

    internal partial class EM<A, T1, T2> : DM<A, T1, T1, T2> where T2 : struct, IAccumulator<A, T1>
    {
        /// <summary>
        /// When true, TryGetAccumulator hands out a fresh T2 directly instead of the accumulator
        /// built by the base class.
        /// </summary>
        private bool useDirectAccumulator;

        /// <summary>
        /// Reported through EmptyGroupsHaveValue.
        /// </summary>
        private bool emptyGroupsHaveValue;

        /// <summary>
        /// Sets neither flag, so both stay false and this instance always takes its accumulators
        /// from the base class.
        /// </summary>
        public EM(Func<T1, T1> mappingFunction)
            : base(mappingFunction)
        {
        }

        /// <summary>
        /// Shared instance built from a bool argument. Being static readonly on a generic class,
        /// one such instance exists per combination of type arguments.
        /// </summary>
        public static readonly EM<A, T1, T2> pj = new EM<A, T1, T2>(false);

        public override bool EmptyGroupsHaveValue
        {
            get { return emptyGroupsHaveValue; }
        }

        /// <summary>
        /// In direct mode a new default T2 is returned and boxed as the interface. No mapping is
        /// needed because the accumulator and the result both use T1. canRemove is not consulted on
        /// this path.
        /// </summary>
        public override bool TryGetAccumulator(bool canRemove, out IAccumulator<A, T1> accumulator)
        {
            if (!useDirectAccumulator)
                return base.TryGetAccumulator(canRemove, out accumulator);
            accumulator = new T2();
            return true;
        }
    }

    #endregion

    #region GM

    /// <summary>
    /// Hands out VM accumulators that carry a fixed parameter of type T4 into a T3 whose O property
    /// receives it.
    /// </summary>
    internal class GM<A, T1, T2, T3, T4> : DM<A, T1, T2, T3> where T3 : struct, FM<A, T2, T4>
    {
        /// <summary>
        /// Fixed at construction and passed to every accumulator this instance creates.
        /// </summary>
        private T4 parameter;

        public GM(Func<T2, T1> mappingFunction, T4 parameter)
            : base(mappingFunction)
        {
            this.parameter = parameter;
        }

        public T4 EB
        {
            get { return parameter; }
        }

        public override bool TryGetAccumulator(bool canRemove, out IAccumulator<A, T1> accumulator)
        {
            // Each call builds a new VM from ph and the stored parameter, ignoring canRemove.
            // Assigning the struct to the out parameter boxes it, so every caller gets its own
            // state.
            accumulator = new VM<A, T1, T2, T3, T4>(ph, EB);
            return true;
        }
    }

    #endregion

    #region HM

    /// <summary>
    /// Variant whose accumulator already yields the output type T1, so the raw T2 is returned
    /// without a mapping wrapper.
    /// </summary>
    internal class HM<A, T1, T2, T3> : GM<A, T1, T1, T2, T3> where T2 : struct, FM<A, T1, T3>
    {
        public override bool TryGetAccumulator(bool canRemove, out IAccumulator<A, T1> accumulator)
        {
            var inner = new T2();
            // O is set on the local struct before it is assigned to the interface. The assignment
            // boxes a copy, so setting O on inner afterwards would not reach the returned
            // accumulator.
            inner.O = EB;
            accumulator = inner;
            return true;
        }
    }

    #endregion

    #region IM

    /// <summary>
    /// Extension helpers that refill an accumulator from a vector and return it.
    /// </summary>
    internal static class IM
    {
        /// <summary>
        /// Resets the accumulator, then adds the values at indexes[0] through indexes[length - 1]
        /// in that order. For example, indexes {4, 1, 7} with length 2 adds values[4] and then
        /// values[1], and never reads position 7. Because T2 may be a struct passed by value, only
        /// the returned accumulator holds the result, not the caller's variable.
        /// </summary>
        internal static T2 O<A, T1, T2>(this T2 accumulator, Vector<A> values, Array1D<int> indexes, int length)
            where T2 : IAccumulator<A, T1>
        {
            accumulator.Reset();

            // The missing-value check is made once per vector rather than per element, so vectors
            // that don't track missing values never call IsMissing.
            if (values.Attributes.CheckForMissingValues)
                for (int i = 0; i < length; i++)
                {
                    int index = indexes[i];

                    // Missing entries go to AddMissing instead of Add, so the accumulator itself
                    // decides how to treat them.
                    if (values.IsMissing(index))
                        accumulator.AddMissing();
                    else
                        accumulator.Add(values.GetValue(index));
                }
            else
                for (int i = 0; i < length; i++)
                {
                    int index = indexes[i];
                    accumulator.Add(values.GetValue(index));
                }

            return accumulator;
        }

        /// <summary>
        /// Same as the indexed overload, but over a contiguous range with endIndex inclusive. With
        /// startIndex 2 and endIndex 4, positions 2, 3 and 4 are added. If endIndex is below
        /// startIndex, nothing is added and the accumulator is returned in its reset state.
        /// </summary>
        internal static T2 O<A, T1, T2>(this T2 accumulator, Vector<A> values, int startIndex, int endIndex)
            where T2 : IAccumulator<A, T1>
        {
            accumulator.Reset();

            if (values.Attributes.CheckForMissingValues)
                for (int i = startIndex; i <= endIndex; i++)
                {
                    if (values.IsMissing(i))
                        accumulator.AddMissing();
                    else
                        accumulator.Add(values.GetValue(i));
                }
            else
                for (int i = startIndex; i <= endIndex; i++)
                {
                    accumulator.Add(values.GetValue(i));
                }

            return accumulator;
        }
    }

    #endregion

    #region KM

    /// <summary>
    /// Lets a double accumulator take byte input. Each byte widens exactly to double, and Reset,
    /// missing-value calls and results pass straight through.
    /// </summary>
    internal struct KM<A, T1> : IAccumulator<byte, A> where T1 : struct, IAccumulator<double, A>
    {
        /// <summary>
        /// Starts in its default state because this struct has no constructor; the same holds for
        /// the inner field of every adapter below.
        /// </summary>
        private T1 inner;

        #region IAccumulator<T2,A> Members

        public void Reset()
        {
            inner.Reset();
        }

        public A CurrentValue
        {
            get { return inner.CurrentValue; }
        }

        public void Add(byte value)
        {
            inner.Add(value);
        }

        /// <summary>
        /// Remove converts exactly as Add does, so a removed value matches the one that was added.
        /// </summary>
        public void Remove(byte value)
        {
            inner.Remove(value);
        }

        public void AddMissing()
        {
            inner.AddMissing();
        }

        public void RemoveMissing()
        {
            inner.RemoveMissing();
        }

        public bool HasValue
        {
            get { return inner.HasValue; }
        }

        #endregion
    }

    #endregion

    #region LM

    /// <summary>
    /// Lets a double accumulator take ushort input; each value widens exactly to double.
    /// </summary>
    internal struct LM<A, T1> : IAccumulator<ushort, A> where T1 : struct, IAccumulator<double, A>
    {
        private T1 inner;

        #region IAccumulator<T2,A> Members

        public void Reset()
        {
            inner.Reset();
        }

        public A CurrentValue
        {
            get { return inner.CurrentValue; }
        }

        public void Add(ushort value)
        {
            inner.Add(value);
        }

        public void Remove(ushort value)
        {
            inner.Remove(value);
        }

        public void AddMissing()
        {
            inner.AddMissing();
        }

        public void RemoveMissing()
        {
            inner.RemoveMissing();
        }

        public bool HasValue
        {
            get { return inner.HasValue; }
        }

        #endregion
    }

    #endregion

    #region MM

    /// <summary>
    /// Lets a double accumulator take uint input; every uint fits exactly in a double.
    /// </summary>
    internal struct MM<A, T1> : IAccumulator<uint, A> where T1 : struct, IAccumulator<double, A>
    {
        private T1 inner;

        #region IAccumulator<T2,A> Members

        public void Reset()
        {
            inner.Reset();
        }

        public A CurrentValue
        {
            get { return inner.CurrentValue; }
        }

        public void Add(uint value)
        {
            inner.Add(value);
        }

        public void Remove(uint value)
        {
            inner.Remove(value);
        }

        public void AddMissing()
        {
            inner.AddMissing();
        }

        public void RemoveMissing()
        {
            inner.RemoveMissing();
        }

        public bool HasValue
        {
            get { return inner.HasValue; }
        }

        #endregion
    }

    #endregion

    #region NM

    /// <summary>
    /// Lets a double accumulator take ulong input. Values above 2^53 may round during the implicit
    /// conversion; for example 2^53 + 1 becomes 2^53.
    /// </summary>
    internal struct NM<A, T1> : IAccumulator<ulong, A> where T1 : struct, IAccumulator<double, A>
    {
        private T1 inner;

        #region IAccumulator<T2,A> Members

        public void Reset()
        {
            inner.Reset();
        }

        public A CurrentValue
        {
            get { return inner.CurrentValue; }
        }

        public void Add(ulong value)
        {
            inner.Add(value);
        }

        public void Remove(ulong value)
        {
            inner.Remove(value);
        }

        public void AddMissing()
        {
            inner.AddMissing();
        }

        public void RemoveMissing()
        {
            inner.RemoveMissing();
        }

        public bool HasValue
        {
            get { return inner.HasValue; }
        }

        #endregion
    }

    #endregion

    #region OM

    /// <summary>
    /// Lets a double accumulator take sbyte input, with negative values kept exactly.
    /// </summary>
    internal struct OM<A, T1> : IAccumulator<sbyte, A> where T1 : struct, IAccumulator<double, A>
    {
        private T1 inner;

        #region IAccumulator<T2,A> Members

        public void Reset()
        {
            inner.Reset();
        }

        public A CurrentValue
        {
            get { return inner.CurrentValue; }
        }

        public void Add(sbyte value)
        {
            inner.Add(value);
        }

        public void Remove(sbyte value)
        {
            inner.Remove(value);
        }

        public void AddMissing()
        {
            inner.AddMissing();
        }

        public void RemoveMissing()
        {
            inner.RemoveMissing();
        }

        public bool HasValue
        {
            get { return inner.HasValue; }
        }

        #endregion
    }

    #endregion

    #region PM

    /// <summary>
    /// Lets a double accumulator take short input; each value widens exactly to double.
    /// </summary>
    internal struct PM<A, T1> : IAccumulator<short, A> where T1 : struct, IAccumulator<double, A>
    {
        private T1 inner;

        #region IAccumulator<T2,A> Members

        public void Reset()
        {
            inner.Reset();
        }

        public A CurrentValue
        {
            get { return inner.CurrentValue; }
        }

        public void Add(short value)
        {
            inner.Add(value);
        }

        public void Remove(short value)
        {
            inner.Remove(value);
        }

        public void AddMissing()
        {
            inner.AddMissing();
        }

        public void RemoveMissing()
        {
            inner.RemoveMissing();
        }

        public bool HasValue
        {
            get { return inner.HasValue; }
        }

        #endregion
    }

    #endregion

    #region QM

    /// <summary>
    /// Lets a double accumulator take int input; every int fits exactly in a double.
    /// </summary>
    internal struct QM<A, T1> : IAccumulator<int, A> where T1 : struct, IAccumulator<double, A>
    {
        private T1 inner;

        #region IAccumulator<T2,A> Members

        public void Reset()
        {
            inner.Reset();
        }

        public A CurrentValue
        {
            get { return inner.CurrentValue; }
        }

        public void Add(int value)
        {
            inner.Add(value);
        }

        public void Remove(int value)
        {
            inner.Remove(value);
        }

        public void AddMissing()
        {
            inner.AddMissing();
        }

        public void RemoveMissing()
        {
            inner.RemoveMissing();
        }

        public bool HasValue
        {
            get { return inner.HasValue; }
        }

        #endregion
    }

    #endregion

    #region RM

    /// <summary>
    /// Lets a double accumulator take long input. Magnitudes above 2^53 may round when converted to
    /// double.
    /// </summary>
    internal struct RM<A, T1> : IAccumulator<long, A> where T1 : struct, IAccumulator<double, A>
    {
        private T1 inner;

        #region IAccumulator<T2,A> Members

        public void Reset()
        {
            inner.Reset();
        }

        public A CurrentValue
        {
            get { return inner.CurrentValue; }
        }

        public void Add(long value)
        {
            inner.Add(value);
        }

        public void Remove(long value)
        {
            inner.Remove(value);
        }

        public void AddMissing()
        {
            inner.AddMissing();
        }

        public void RemoveMissing()
        {
            inner.RemoveMissing();
        }

        public bool HasValue
        {
            get { return inner.HasValue; }
        }

        #endregion
    }

    #endregion

    #region SM

    /// <summary>
    /// Lets a double accumulator take bool input by counting true as 1 and false as 0.
    /// </summary>
    internal struct SM<A, T1> : IAccumulator<bool, A> where T1 : struct, IAccumulator<double, A>
    {
        private T1 inner;

        #region IAccumulator<T2,A> Members

        public void Reset()
        {
            inner.Reset();
        }

        public A CurrentValue
        {
            get { return inner.CurrentValue; }
        }

        public void Add(bool value)
        {
            inner.Add(value ? 1 : 0);
        }

        public void Remove(bool value)
        {
            // Uses the same 1/0 encoding as Add, so removing true undoes exactly what adding true
            // did.
            inner.Remove(value ? 1 : 0);
        }

        public void AddMissing()
        {
            inner.AddMissing();
        }

        public void RemoveMissing()
        {
            inner.RemoveMissing();
        }

        public bool HasValue
        {
            get { return inner.HasValue; }
        }

        #endregion
    }

    #endregion

    #region TM

    /// <summary>
    /// Lets a double accumulator take float input; float widens exactly to double.
    /// </summary>
    internal struct TM<A, T1> : IAccumulator<float, A> where T1 : struct, IAccumulator<double, A>
    {
        private T1 inner;

        #region IAccumulator<T2,A> Members

        public void Reset()
        {
            inner.Reset();
        }

        public A CurrentValue
        {
            get { return inner.CurrentValue; }
        }

        public void Add(float value)
        {
            inner.Add(value);
        }

        public void Remove(float value)
        {
            inner.Remove(value);
        }

        public void AddMissing()
        {
            inner.AddMissing();
        }

        public void RemoveMissing()
        {
            inner.RemoveMissing();
        }

        public bool HasValue
        {
            get { return inner.HasValue; }
        }

        #endregion
    }

    #endregion

    #region UM

    /// <summary>
    /// Lets a double accumulator take decimal input through an explicit cast. The cast can round;
    /// for example 0.1m becomes the nearest double.
    /// </summary>
    internal struct UM<A, T1> : IAccumulator<decimal, A> where T1 : struct, IAccumulator<double, A>
    {
        private T1 inner;

        #region IAccumulator<T2,A> Members

        public void Reset()
        {
            inner.Reset();
        }

        public A CurrentValue
        {
            get { return inner.CurrentValue; }
        }

        public void Add(decimal value)
        {
            inner.Add((double) value);
        }

        public void Remove(decimal value)
        {
            inner.Remove((double) value);
        }

        public void AddMissing()
        {
            inner.AddMissing();
        }

        public void RemoveMissing()
        {
            inner.RemoveMissing();
        }

        public bool HasValue
        {
            get { return inner.HasValue; }
        }

        #endregion
    }

    #endregion

    #region VM

    /// <summary>
    /// Like JM, but for accumulators that take a parameter. The parameter is kept here and written
    /// into the inner accumulator's O on every Reset.
    /// </summary>
    internal struct VM<A, T1, T2, T3, T4> : IAccumulator<A, T1> where T3 : struct, FM<A, T2, T4>
    {
        private T3 inner;

        private Func<T2, T1> mapping;

        /// <summary>
        /// Stored separately so Reset can apply it again after the inner accumulator's own Reset.
        /// </summary>
        private T4 parameter;

        public VM(Func<T2, T1> mappingFunction, T4 parameter)
        {
            mapping = mappingFunction;
            this.parameter = parameter;
            // The constructor does not set inner.O. The parameter reaches the inner accumulator
            // only when Reset runs, so Reset must come before the first Add.
            inner = new T3();
        }

        public T4 O
        {
            get { return parameter; }
        }

        public void Reset()
        {
            inner.Reset();
            // Runs after the inner Reset so the parameter survives it; in the reverse order the
            // inner Reset would run on an accumulator that already has O set.
            inner.O = parameter;
        }

        #region IAccumulator<T2,A> Members

        public T1 CurrentValue
        {
            get { return mapping(inner.CurrentValue); }
        }

        public void Add(A value)
        {
            inner.Add(value);
        }

        public void Remove(A value)
        {
            inner.Remove(value);
        }

        public void AddMissing()
        {
            inner.AddMissing();
        }

        public void RemoveMissing()
        {
            inner.RemoveMissing();
        }

        public bool HasValue
        {
            get { return inner.HasValue; }
        }

        #endregion
    }

    #endregion

    #region WM

    /// <summary>
    /// Two-argument counterpart of JM: value pairs go unchanged to a struct IAccumulator2, and its
    /// T2 result is mapped to T1 on read. The same members satisfy both two-argument interfaces.
    /// </summary>
    internal struct WM<A, T1, T2, T3> : IAccumulator2<A, T1>, IAccumulator2<A, A, T1> where T3 : struct,
        IAccumulator2<A, T2>
    {
        /// <summary>
        /// Held by value, so a copy of this struct carries its own copy of the accumulated state.
        /// </summary>
        private T3 inner;

        private Func<T2, T1> mapping;

        public WM(Func<T2, T1> mappingFunction)
        {
            mapping = mappingFunction;
            inner = new T3();
        }

        public void Reset()
        {
            inner.Reset();
        }

        #region IAccumulator2<T2,T2,T3> Members

        public T1 CurrentValue
        {
            get { return mapping(inner.CurrentValue); }
        }

        public void Add(A value1, A value2)
        {
            // The pair keeps its order; value1 stays first when forwarded.
            inner.Add(value1, value2);
        }

        public void Remove(A value1, A value2)
        {
            inner.Remove(value1, value2);
        }

        public bool HasValue
        {
            get { return inner.HasValue; }
        }

        #endregion
    }

    #endregion

    #region XM

    /// <summary>
    /// Pair adapter for a double two-argument accumulator with int inputs; both values widen
    /// exactly to double.
    /// </summary>
    internal struct XM<A, T1> : IAccumulator2<int, A>, IAccumulator2<int, int, A> where T1 : struct,
        IAccumulator2<double, A>
    {
        private T1 inner;

        #region IAccumulator2<T2,T2,T3> Members

        public void Reset()
        {
            inner.Reset();
        }

        public A CurrentValue
        {
            get { return inner.CurrentValue; }
        }

        public void Add(int value1, int value2)
        {
            inner.Add(value1, value2);
        }

        public void Remove(int value1, int value2)
        {
            inner.Remove(value1, value2);
        }

        public bool HasValue
        {
            get { return inner.HasValue; }
        }

        #endregion
    }

    #endregion

    #region YM

    /// <summary>
    /// Pair adapter with long inputs. Either value may round when its magnitude exceeds 2^53.
    /// </summary>
    internal struct YM<A, T1> : IAccumulator2<long, A>, IAccumulator2<long, long, A> where T1 : struct,
        IAccumulator2<double, A>
    {
        private T1 inner;

        #region IAccumulator2<T2,A> Members

        public void Reset()
        {
            inner.Reset();
        }

        public A CurrentValue
        {
            get { return inner.CurrentValue; }
        }

        public void Add(long value1, long value2)
        {
            inner.Add(value1, value2);
        }

        public void Remove(long value1, long value2)
        {
            inner.Remove(value1, value2);
        }

        public bool HasValue
        {
            get { return inner.HasValue; }
        }

        #endregion
    }

    #endregion

    #region ZM

    /// <summary>
    /// Pair adapter with short inputs, both widened exactly to double.
    /// </summary>
    internal struct ZM<A, T1> : IAccumulator2<short, A>, IAccumulator2<short, short, A> where T1 : struct,
        IAccumulator2<double, A>
    {
        private T1 inner;

        #region IAccumulator2<T2,A> Members

        public void Reset()
        {
            inner.Reset();
        }

        public A CurrentValue
        {
            get { return inner.CurrentValue; }
        }

        public void Add(short value1, short value2)
        {
            inner.Add(value1, value2);
        }

        public void Remove(short value1, short value2)
        {
            inner.Remove(value1, value2);
        }

        public bool HasValue
        {
            get { return inner.HasValue; }
        }

        #endregion
    }

    #endregion

    #region AN

    /// <summary>
    /// Pair adapter with sbyte inputs, both widened exactly to double.
    /// </summary>
    internal struct AN<A, T1> : IAccumulator2<sbyte, A>, IAccumulator2<sbyte, sbyte, A> where T1 : struct,
        IAccumulator2<double, A>
    {
        private T1 inner;

        #region IAccumulator2<T2,T2,A> Members

        public void Reset()
        {
            inner.Reset();
        }

        public A CurrentValue
        {
            get { return inner.CurrentValue; }
        }

        public void Add(sbyte value1, sbyte value2)
        {
            inner.Add(value1, value2);
        }

        public void Remove(sbyte value1, sbyte value2)
        {
            inner.Remove(value1, value2);
        }

        public bool HasValue
        {
            get { return inner.HasValue; }
        }

        #endregion
    }

    #endregion

    #region BN

    /// <summary>
    /// Pair adapter with uint inputs, both widened exactly to double.
    /// </summary>
    internal struct BN<A, T1> : IAccumulator2<uint, A>, IAccumulator2<uint, uint, A> where T1 : struct,
        IAccumulator2<double, A>
    {
        private T1 inner;

        #region IAccumulator2<T2,T2,T3> Members

        public void Reset()
        {
            inner.Reset();
        }

        public A CurrentValue
        {
            get { return inner.CurrentValue; }
        }

        public void Add(uint value1, uint value2)
        {
            inner.Add(value1, value2);
        }

        public void Remove(uint value1, uint value2)
        {
            inner.Remove(value1, value2);
        }

        public bool HasValue
        {
            get { return inner.HasValue; }
        }

        #endregion
    }

    #endregion

    #region CN

    /// <summary>
    /// Pair adapter with ulong inputs. Values above 2^53 may round when converted to double.
    /// </summary>
    internal struct CN<A, T1> : IAccumulator2<ulong, A>, IAccumulator2<ulong, ulong, A> where T1 : struct,
        IAccumulator2<double, A>
    {
        private T1 inner;

        #region IAccumulator2<T2,T2,A> Members

        public void Reset()
        {
            inner.Reset();
        }

        public A CurrentValue
        {
            get { return inner.CurrentValue; }
        }

        public void Add(ulong value1, ulong value2)
        {
            inner.Add(value1, value2);
        }

        public void Remove(ulong value1, ulong value2)
        {
            inner.Remove(value1, value2);
        }

        public bool HasValue
        {
            get { return inner.HasValue; }
        }

        #endregion
    }

    #endregion

    #region DN

    /// <summary>
    /// Pair adapter with ushort inputs, both widened exactly to double.
    /// </summary>
    internal struct DN<A, T1> : IAccumulator2<ushort, A>, IAccumulator2<ushort, ushort, A> where T1 : struct,
        IAccumulator2<double, A>
    {
        private T1 inner;

        #region IAccumulator2<T2,T2,T3> Members

        public void Reset()
        {
            inner.Reset();
        }

        public A CurrentValue
        {
            get { return inner.CurrentValue; }
        }

        public void Add(ushort value1, ushort value2)
        {
            inner.Add(value1, value2);
        }

        public void Remove(ushort value1, ushort value2)
        {
            inner.Remove(value1, value2);
        }

        public bool HasValue
        {
            get { return inner.HasValue; }
        }

        #endregion
    }

    #endregion

    #region EN

    /// <summary>
    /// Pair adapter with byte inputs, both widened exactly to double.
    /// </summary>
    internal struct EN<A, T1> : IAccumulator2<byte, A>, IAccumulator2<byte, byte, A> where T1 : struct,
        IAccumulator2<double, A>
    {
        private T1 inner;

        #region IAccumulator2<T2,T2,T3> Members

        public void Reset()
        {
            inner.Reset();
        }

        public A CurrentValue
        {
            get { return inner.CurrentValue; }
        }

        public void Add(byte value1, byte value2)
        {
            inner.Add(value1, value2);
        }

        public void Remove(byte value1, byte value2)
        {
            inner.Remove(value1, value2);
        }

        public bool HasValue
        {
            get { return inner.HasValue; }
        }

        #endregion
    }

    #endregion

    #region FN

    /// <summary>
    /// Pair adapter with bool inputs. Each side is encoded on its own as 1 for true and 0 for
    /// false, so (true, false) reaches the inner accumulator as (1, 0).
    /// </summary>
    internal struct FN<A, T1> : IAccumulator2<bool, A>, IAccumulator2<bool, bool, A> where T1 : struct,
        IAccumulator2<double, A>
    {
        private T1 inner;

        #region IAccumulator2<T2,T2,T3> Members

        public void Reset()
        {
            inner.Reset();
        }

        public A CurrentValue
        {
            get { return inner.CurrentValue; }
        }

        public void Add(bool value1, bool value2)
        {
            inner.Add(value1 ? 1 : 0, value2 ? 1 : 0);
        }

        public void Remove(bool value1, bool value2)
        {
            inner.Remove(value1 ? 1 : 0, value2 ? 1 : 0);
        }

        public bool HasValue
        {
            get { return inner.HasValue; }
        }

        #endregion
    }

    #endregion

    #region GN

    /// <summary>
    /// Pair adapter with float inputs, both widened exactly to double.
    /// </summary>
    internal struct GN<A, T1> : IAccumulator2<float, A>, IAccumulator2<float, float, A> where T1 : struct,
        IAccumulator2<double, A>
    {
        private T1 inner;

        #region IAccumulator2<T2,A> Members

        public void Reset()
        {
            inner.Reset();
        }

        public A CurrentValue
        {
            get { return inner.CurrentValue; }
        }

        public void Add(float value1, float value2)
        {
            inner.Add(value1, value2);
        }

        public void Remove(float value1, float value2)
        {
            inner.Remove(value1, value2);
        }

        public bool HasValue
        {
            get { return inner.HasValue; }
        }

        #endregion
    }

    #endregion

    #region HN

    /// <summary>
    /// Pair adapter with decimal inputs. Each side is cast explicitly to double, which can round.
    /// </summary>
    internal struct HN<A, T1> : IAccumulator2<decimal, A>, IAccumulator2<decimal, decimal, A> where T1 : struct,
        IAccumulator2<double, A>
    {
        private T1 inner;

        #region IAccumulator2<T2,T2,A> Members

        public void Reset()
        {
            inner.Reset();
        }

        public A CurrentValue
        {
            get { return inner.CurrentValue; }
        }

        public void Add(decimal value1, decimal value2)
        {
            inner.Add((double) value1, (double) value2);
        }

        public void Remove(decimal value1, decimal value2)
        {
            inner.Remove((double) value1, (double) value2);
        }

        public bool HasValue
        {
            get { return inner.HasValue; }
        }

        #endregion
    }

    #endregion

    #region IN

    /// <summary>
    /// Aggregates two sequences position by position. Every TryAggregate call resets the one stored
    /// accumulator O, adds the pairs, maps its result and returns HasValue, so O is state shared by
    /// all calls on an instance. TryGetAccumulator instead hands out separate accumulators.
    /// </summary>
    internal class IN<A, T1, T2, T3> : Aggregator2<A, T1> where T3 : struct, IAccumulator2<A, T2>
    {
        /// <summary>
        /// Gets or sets the algorithm that mutates the values into the result.
        /// </summary>
        internal T3 O;

        /// <summary>
        /// The mapping function from accumulator value type to result value
        /// type.
        /// </summary>
        private Func<T2, T1> mapping;

        /// <summary>
        /// Initializes a new instance of the <see cref="IN{A, T1, T2, T3}" /> class.
        /// </summary>
        /// <param name="mappingFunction">
        /// Function that maps from <typeparamref name="T2" /> to
        /// <typeparamref name="T1" />.
        /// </param>
        public IN(Func<T2, T1> mappingFunction)
        {
            // A default struct value; each TryAggregate overload resets it before use.
            O = new T3();
            mapping = mappingFunction;
        }

        /// <summary>
        /// Gets or sets the algorithm.
        /// </summary>
        public T3 EB
        {
            // T3 is a struct, so this getter returns a copy. Reading CurrentValue or HasValue from
            // it is fine, but Add on that copy would leave O unchanged.
            get { return O; }
            set { O = value; }
        }

        public override bool TryGetAccumulator(bool canRemove, out IAccumulator2<A, T1> accumulator)
        {
            // Each call creates a WM around a new default T3, independent of O and of other
            // accumulators; canRemove is ignored.
            accumulator = new WM<A, T1, T2, T3>(mapping);
            return true;
        }

        public override bool TryAggregate(Vector<A> values1, Vector<A> values2, out T1 result)
        {
            // Covers the whole of values1, positions 0 to Length - 1. values2 must be at least
            // that long. An empty values1 gives endIndex -1, so nothing is added.
            return TryAggregate(values1, values2, 0, values1.Length - 1, out result);
        }

        /// <summary>
        /// Walks values1 and advances values2 in step. values2 is expected to have at least as many
        /// items as values1; any extra items in values2 are not read.
        /// </summary>
        public override bool TryAggregate(IEnumerable<A> values1, IEnumerable<A> values2, bool checkForMissingValues,
                                          out T1 result)
        {
            O.Reset();
            // Filtering happens only when requested and when A has a missing-value representation.
            // A pair is dropped if either side equals that value; for example (1, missing) and (2,
            // 3) adds only (2, 3).
            if (checkForMissingValues && ElementType<A>.HasMissingValueRepresentation)
            {
                A missingValue = ElementType<A>.MissingValue;
                var enumerator2 = values2.GetEnumerator();

                foreach (var value1 in values1)
                {
                    enumerator2.MoveNext();
                    var value2 = enumerator2.Current;

                    // object.Equals compares boxed value types by value, so a missing value stored
                    // in a value type still matches.
                    if (!object.Equals(missingValue, value1) && !object.Equals(missingValue, value2))
                        O.Add(value1, value2);
                }
            }
            else
            {
                var enumerator2 = values2.GetEnumerator();

                foreach (var value1 in values1)
                {
                    enumerator2.MoveNext();
                    var value2 = enumerator2.Current;
                    O.Add(value1, value2);
                }
            }

            // result is set even when HasValue is false, so callers must check the return value
            // before trusting result.
            result = mapping(EB.CurrentValue);
            return EB.HasValue;
        }

        public override bool TryAggregate(Vector<A> values1, Vector<A> values2, Array1D<int> indexes, int length,
                                          out T1 result)
        {
            O.Reset();

            // Checking is enabled if either vector tracks missing values; IsMissing is then asked
            // of both at the same position.
            if (values1.Attributes.CheckForMissingValues || values2.Attributes.CheckForMissingValues)
                for (int i = 0; i < length; i++)
                {
                    // The same index j is read from both vectors, keeping the pairs aligned by
                    // position.
                    int j = indexes[i];

                    if (!values1.IsMissing(j) && !values2.IsMissing(j))
                        O.Add(values1.GetValue(j), values2.GetValue(j));
                }
            else
                for (int i = 0; i < length; i++)
                {
                    int j = indexes[i];
                    O.Add(values1.GetValue(j), values2.GetValue(j));
                }

            result = mapping(EB.CurrentValue);
            return EB.HasValue;
        }

        public override bool TryAggregate(Vector<A> values1, Vector<A> values2, int startIndex, int endIndex,
                                          out T1 result)
        {
            O.Reset();

            // As in the indexed overload, a pair is dropped if either side is missing. The range
            // includes endIndex, so start 0 and end 2 reads three pairs.
            if (values1.Attributes.CheckForMissingValues || values2.Attributes.CheckForMissingValues)
                for (int i = startIndex; i <= endIndex; i++)
                {
                    if (!values1.IsMissing(i) && !values2.IsMissing(i))
                        O.Add(values1.GetValue(i), values2.GetValue(i));
                }
            else
                for (int i = startIndex; i <= endIndex; i++)
                {
                    O.Add(values1.GetValue(i), values2.GetValue(i));
                }

            result = mapping(EB.CurrentValue);
            return EB.HasValue;
        }
    }

    #endregion

    #region JN

    /// <summary>
    /// Two-argument counterpart of EM, for accumulators that already yield the result type T1.
    /// </summary>
    internal class JN<A, T1, T2> : IN<A, T1, T1, T2> where T2 : struct, IAccumulator2<A, T1>
    {
        /// <summary>
        /// Set only by the parameterless constructor. When true, TryGetAccumulator skips the WM
        /// wrapper.
        /// </summary>
        private bool useDirectAccumulator;

        /// <summary>
        /// Keeps direct mode off, so accumulators come wrapped in WM and the given mapping is
        /// applied.
        /// </summary>
        public JN(Func<T1, T1> mappingFunction)
            : base(mappingFunction)
        {
        }

        public JN()
            : base(value => value)
        {
            // With an identity mapping a WM wrapper would change nothing, so direct mode returns
            // the raw T2 instead.
            useDirectAccumulator = true;
        }

        /// <summary>
        /// Shared direct-mode instance, one per combination of type arguments.
        /// </summary>
        public static readonly JN<A, T1, T2> pp = new JN<A, T1, T2>();

        public override bool TryGetAccumulator(bool canRemove, out IAccumulator2<A, T1> accumulator)
        {
            if (!useDirectAccumulator)
                return base.TryGetAccumulator(canRemove, out accumulator);
            // A new default T2 per call, boxed as the interface so each caller gets independent
            // state; canRemove is not consulted.
            accumulator = new T2();
            return true;
        }
    }

    #endregion

    #endregion
}
