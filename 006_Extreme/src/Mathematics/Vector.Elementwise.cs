using System;

namespace Extreme.Mathematics
{
    /// <summary>
    /// The element-wise functions of <see cref="Vector{T}"/>. Each has a protected virtual core
    /// that a derived class can replace with a faster form for its storage; the static
    /// <see cref="Vector"/> methods call them.
    /// </summary>
    public abstract partial class Vector<T>
    {
        internal enum ElementFunction { Abs, Acos, Acosh, Asin, Asinh, Atan, Atanh, Ceiling, Cos, Cosh, Exp, Floor, Log, Log10, Reciprocal, Sin, Sinh, Sqrt, Tan, Tanh }

        /// <summary>Applies <paramref name="function"/> through its core method.</summary>
        internal Vector<T> Apply(ElementFunction function, Vector<T> result)
        {
            if (result != null && result.Length != length) throw new DimensionMismatchException("result", DimensionType.Length);
            switch (function)
            {
                case ElementFunction.Abs: return AbsCore(result);
                case ElementFunction.Acos: return AcosCore(result);
                case ElementFunction.Acosh: return AcoshCore(result);
                case ElementFunction.Asin: return AsinCore(result);
                case ElementFunction.Asinh: return AsinhCore(result);
                case ElementFunction.Atan: return AtanCore(result);
                case ElementFunction.Atanh: return AtanhCore(result);
                case ElementFunction.Ceiling: return CeilingCore(result);
                case ElementFunction.Cos: return CosCore(result);
                case ElementFunction.Cosh: return CoshCore(result);
                case ElementFunction.Exp: return ExpCore(result);
                case ElementFunction.Floor: return FloorCore(result);
                case ElementFunction.Log: return LogCore(result);
                case ElementFunction.Log10: return Log10Core(result);
                case ElementFunction.Reciprocal: return ReciprocalCore(result);
                case ElementFunction.Sin: return SinCore(result);
                case ElementFunction.Sinh: return SinhCore(result);
                case ElementFunction.Sqrt: return SqrtCore(result);
                case ElementFunction.Tan: return TanCore(result);
                default: return TanhCore(result);
            }
        }

        internal Vector<T> ApplyPow(int exponent, Vector<T> result) { return ElementwisePowCore(exponent, result); }
        internal Vector<T> ApplyPow(T exponent, Vector<T> result) { return ElementwisePowCore(exponent, result); }
        internal Vector<T> ApplyMax(T value, Vector<T> result) { return MaxCore(value, result); }
        internal Vector<T> ApplyMin(T value, Vector<T> result) { return MinCore(value, result); }
        internal Vector<T> ApplyMultiply(T factor, Vector<T> result) { return MultiplyCore(factor, result); }
        internal Vector<T> ApplySubtractAsLeft(T value, Vector<T> result) { return SubtractAsLeftCore(value, result); }
        internal Vector<T> ApplySubtractAsRight(T left, Vector<T> result) { return SubtractAsRightCore(left, result); }
        internal Vector<T> ApplyLog(T newBase, Vector<T> result) { return LogCore(newBase, result); }
        internal Vector<bool> ApplyGreaterThan(T right, Vector<bool> result) { return GreaterThanCore(right, result); }
        internal Vector<bool> ApplyGreaterThanOrEqualTo(T right, Vector<bool> result) { return GreaterThanOrEqualToCore(right, result); }
        internal Vector<bool> ApplyLessThan(T right, Vector<bool> result) { return LessThanCore(right, result); }
        internal Vector<bool> ApplyLessThanOrEqualTo(T right, Vector<bool> result) { return LessThanOrEqualToCore(right, result); }
        internal Vector<bool> ApplyNotEqualTo(T right, Vector<bool> result) { return NotEqualToCore(right, result); }
        internal Vector<U> ApplyMap<U>(Func<T, U> function, Vector<U> result) { return MapCore(function, result); }

        Vector<T> Each(Func<T, T> function, Vector<T> result)
        {
            result = result ?? new LinearAlgebra.DenseVector<T>(length);
            for (int i = 0; i < length; i++) result.SetValue(function(GetValue(i)), i);
            return result;
        }

        Vector<bool> Test(Func<T, T, bool> comparison, T right, Vector<bool> result)
        {
            result = result ?? new LinearAlgebra.DenseVector<bool>(length);
            for (int i = 0; i < length; i++) result.SetValue(comparison(GetValue(i), right), i);
            return result;
        }

        protected virtual Vector<T> AbsCore(Vector<T> result) { return Each(Operations<T>.Abs, result); }
        protected virtual Vector<T> AcosCore(Vector<T> result) { return Each(Operations<T>.Acos, result); }
        protected virtual Vector<T> AcoshCore(Vector<T> result) { return Each(Operations<T>.Acosh, result); }
        protected virtual Vector<T> AsinCore(Vector<T> result) { return Each(Operations<T>.Asin, result); }
        protected virtual Vector<T> AsinhCore(Vector<T> result) { return Each(Operations<T>.Asinh, result); }
        protected virtual Vector<T> AtanCore(Vector<T> result) { return Each(Operations<T>.Atan, result); }
        protected virtual Vector<T> AtanhCore(Vector<T> result) { return Each(Operations<T>.Atanh, result); }
        protected virtual Vector<T> CeilingCore(Vector<T> result) { return Each(Operations<T>.Ceiling, result); }
        protected virtual Vector<T> CosCore(Vector<T> result) { return Each(Operations<T>.Cos, result); }
        protected virtual Vector<T> CoshCore(Vector<T> result) { return Each(Operations<T>.Cosh, result); }
        protected virtual Vector<T> ExpCore(Vector<T> result) { return Each(Operations<T>.Exp, result); }
        protected virtual Vector<T> FloorCore(Vector<T> result) { return Each(Operations<T>.Floor, result); }
        protected virtual Vector<T> LogCore(Vector<T> result) { return Each(Operations<T>.Log, result); }
        protected virtual Vector<T> Log10Core(Vector<T> result) { return LogCore(Operations<T>.FromInt32(10), result); }
        protected virtual Vector<T> ReciprocalCore(Vector<T> result) { return Each(Operations<T>.Reciprocal, result); }
        protected virtual Vector<T> SinCore(Vector<T> result) { return Each(Operations<T>.Sin, result); }
        protected virtual Vector<T> SinhCore(Vector<T> result) { return Each(Operations<T>.Sinh, result); }
        protected virtual Vector<T> SqrtCore(Vector<T> result) { return Each(Operations<T>.Sqrt, result); }
        protected virtual Vector<T> TanCore(Vector<T> result) { return Each(Operations<T>.Tan, result); }
        protected virtual Vector<T> TanhCore(Vector<T> result) { return Each(Operations<T>.Tanh, result); }

        /// <summary>The logarithm to base <paramref name="newBase"/> of each element.</summary>
        protected virtual Vector<T> LogCore(T newBase, Vector<T> result)
        {
            T logBase = Operations<T>.Log(newBase);
            return Each(x => Operations<T>.Divide(Operations<T>.Log(x), logBase), result);
        }

        protected virtual Vector<T> ElementwisePowCore(int exponent, Vector<T> result) { return Each(x => Operations<T>.PowN(x, exponent), result); }
        protected virtual Vector<T> ElementwisePowCore(T exponent, Vector<T> result) { return Each(x => Operations<T>.Pow(x, exponent), result); }
        protected virtual Vector<T> MaxCore(T value, Vector<T> result) { return Each(x => Operations<T>.Max(x, value), result); }
        protected virtual Vector<T> MinCore(T value, Vector<T> result) { return Each(x => Operations<T>.Min(x, value), result); }
        protected virtual Vector<T> MultiplyCore(T value, Vector<T> result) { return Each(x => Operations<T>.Multiply(value, x), result); }

        /// <summary>Each element minus <paramref name="value"/> (this vector is the left operand).</summary>
        protected virtual Vector<T> SubtractAsLeftCore(T value, Vector<T> result) { return Each(x => Operations<T>.Subtract(x, value), result); }

        /// <summary><paramref name="left"/> minus each element (this vector is the right operand).</summary>
        protected virtual Vector<T> SubtractAsRightCore(T left, Vector<T> result) { return Each(x => Operations<T>.Subtract(left, x), result); }

        protected virtual Vector<U> MapCore<U>(Func<T, U> function, Vector<U> result)
        {
            result = result ?? new LinearAlgebra.DenseVector<U>(length);
            for (int i = 0; i < length; i++) result.SetValue(function(GetValue(i)), i);
            return result;
        }

        protected virtual Vector<bool> GreaterThanCore(T right, Vector<bool> result) { return Test(Operations<T>.GreaterThan, right, result); }
        protected virtual Vector<bool> GreaterThanOrEqualToCore(T right, Vector<bool> result) { return Test(Operations<T>.GreaterThanOrEqual, right, result); }
        protected virtual Vector<bool> LessThanCore(T right, Vector<bool> result) { return Test(Operations<T>.LessThan, right, result); }
        protected virtual Vector<bool> LessThanOrEqualToCore(T right, Vector<bool> result) { return Test(Operations<T>.LessThanOrEqual, right, result); }
        protected virtual Vector<bool> NotEqualToCore(T right, Vector<bool> result) { return Test(Operations<T>.NotEqualTo, right, result); }

        public Vector<bool> GreaterThan(T right) { return GreaterThanCore(right, null); }
        public Vector<bool> GreaterThanOrEqualTo(T right) { return GreaterThanOrEqualToCore(right, null); }
        public Vector<bool> LessThan(T right) { return LessThanCore(right, null); }
        public Vector<bool> LessThanOrEqualTo(T right) { return LessThanOrEqualToCore(right, null); }
        public Vector<bool> NotEqualTo(T right) { return NotEqualToCore(right, null); }

        /// <summary>The elements that <paramref name="slice"/> selects, as a view or a copy per <paramref name="intent"/>.</summary>
        protected virtual Vector<T> GetSliceCore(Slice slice, Intent intent)
        {
            return GetSubvector(slice.Start, slice.Length == 0 ? slice.Start - slice.Stride : slice.End, slice.Stride == 0 ? 1 : slice.Stride, intent);
        }

        public Vector<T> GetSlice(Slice slice) { return GetSliceCore(slice, Intent.WritableView); }
        public Vector<T> GetSlice(Slice slice, Intent intent) { return GetSliceCore(slice, intent); }
    }
}
