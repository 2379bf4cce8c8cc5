using System;

namespace Extreme.Mathematics
{
    /// <summary>
    /// A run of <see cref="Length"/> indexes that starts at <see cref="Start"/> and steps by
    /// <see cref="Stride"/> (negative for a descending run).
    /// </summary>
    [Serializable]
    public struct Slice : IEquatable<Slice>
    {
        readonly int length, start, stride;

        public Slice(int length, int start, int stride)
        {
            if (length < 0) throw new ArgumentOutOfRangeException("length");
            this.length = length;
            this.start = start;
            this.stride = stride;
        }

        public int Length { get { return length; } }
        public int Start { get { return start; } }
        public int Stride { get { return stride; } }

        /// <summary>The last index of the run.</summary>
        public int End { get { return start + (length - 1) * stride; } }

        public bool IsDescending { get { return stride < 0; } }

        /// <summary>The indexes from <paramref name="start"/> to <paramref name="end"/> (inclusive) in steps of <paramref name="stride"/>.</summary>
        public static Slice FromRange(int start, int end, int stride)
        {
            if (stride == 0) throw new ArgumentOutOfRangeException("stride");
            int length = (end - start) / stride + 1;
            return new Slice(Math.Max(0, length), start, stride);
        }

        public bool Equals(Slice other) { return length == other.length && start == other.start && stride == other.stride; }
        public override bool Equals(object obj) { return obj is Slice s && Equals(s); }
        public override int GetHashCode() { return length ^ (start << 10) ^ (stride << 20); }
    }
}
