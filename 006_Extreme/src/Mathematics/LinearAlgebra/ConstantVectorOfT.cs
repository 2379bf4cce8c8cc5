using System;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>A read-only vector whose elements all have the same value.</summary>
    [Serializable]
    public sealed partial class ConstantVector<T> : Vector<T>
    {
        readonly T value;

        public ConstantVector(int length, T value) : base(length, ArrayAttributes.ReadOnlyDefault)
        {
            this.value = value;
        }

        public T Value { get { return value; } }

        /// <summary>A vector of <paramref name="length"/> zeros.</summary>
        public static ConstantVector<T> GetConstantVector(int length, Intent intent) { return new ConstantVector<T>(length, default(T)); }

        public override T GetValue(int index) { return value; }

        public override void SetValue(T value, int index)
        {
            throw new InvalidOperationException("The elements of a constant vector cannot be changed.");
        }

        public override bool IsElementWritable(int index) { return false; }
    }
}
