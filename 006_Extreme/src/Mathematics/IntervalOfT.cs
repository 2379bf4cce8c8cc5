using System;
using System.Collections.Generic;

namespace Extreme.Mathematics
{
    /// <summary>An interval of values of type <typeparamref name="T"/>, from <see cref="LowerBound"/> to <see cref="UpperBound"/>.</summary>
    [Serializable]
    public struct Interval<T> : IEquatable<Interval<T>>
    {
        readonly T lowerBound, upperBound;

        public Interval(T lowerBound, T upperBound)
        {
            this.lowerBound = lowerBound;
            this.upperBound = upperBound;
        }

        public T LowerBound { get { return lowerBound; } }
        public T UpperBound { get { return upperBound; } }

        /// <summary>True when <paramref name="value"/> lies between the bounds (both included).</summary>
        public bool Contains(T value)
        {
            var comparer = Comparer<T>.Default;
            return comparer.Compare(lowerBound, value) <= 0 && comparer.Compare(value, upperBound) <= 0;
        }

        public bool Equals(Interval<T> other)
        {
            return EqualityComparer<T>.Default.Equals(lowerBound, other.lowerBound) && EqualityComparer<T>.Default.Equals(upperBound, other.upperBound);
        }

        public override bool Equals(object obj) { return obj is Interval<T> i && Equals(i); }
        public override int GetHashCode() { return (lowerBound?.GetHashCode() ?? 0) * 31 ^ (upperBound?.GetHashCode() ?? 0); }
        public static bool operator ==(Interval<T> a, Interval<T> b) { return a.Equals(b); }
        public static bool operator !=(Interval<T> a, Interval<T> b) { return !a.Equals(b); }
        public override string ToString() { return "[" + lowerBound + "," + upperBound + "]"; }
    }
}
