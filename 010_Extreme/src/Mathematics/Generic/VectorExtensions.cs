using System;

using Extreme.Mathematics.Distributed;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Generic
{
    /// <summary>
    /// Defines extensions to the <see cref="Vector&lt;T&gt;"/> class.
    /// </summary>
    public static class VectorExtensions
    {
        /// <overloads>
        /// Gets the real part of a complex vector.
        /// </overloads>
        /// <summary>
        /// Gets the real parts of the elements of a complex vector.
        /// </summary>
        /// <typeparam name="T">The type of the elements of the vector.
        /// It can be any type that supports basic arithmetic.
        /// </typeparam>
        /// <param name="vector">The vector of which the real part must
        /// be obtained.</param>
        /// <value>A new vector of the same length as <paramref name="vector"/>
        /// containing the real parts of the elements</value>
        /// <seealso cref="Vector{T}.GetRealPart"/>
        [CLSCompliant(false)]
        public static Vector<T> GetRealPart<T>(this Vector<Complex<T>> vector)
        {
            // Map creates a new vector of T, one element per input element.
            return vector.Map<T>(GetRealPartImpl);
        }


        /// <summary>
        /// Gets the imaginary parts of the elements of a complex vector.
        /// </summary>
        /// <typeparam name="T">The type of the elements of the vector.
        /// It can be any type that supports basic arithmetic.
        /// </typeparam>
        /// <param name="vector">The vector of which the imaginary part must
        /// be obtained.</param>
        /// <value>The vector whose elements are the imaginary parts
        /// of the elements of <paramref name="vector"/>.</value>
        [CLSCompliant(false)]
        public static Vector<T> GetImaginaryPart<T>(this Vector<Complex<T>> vector)
        {
            return vector.Map<T>(GetImaginaryPartImpl);
        }

        /// <summary>
        /// Gets the vector of magnitudes of the elements of a complex vector.
        /// </summary>
        /// <typeparam name="T">The type of the elements of the vector.
        /// It can be any type that supports basic arithmetic.
        /// </typeparam>
        /// <param name="vector">The vector of which the magnitude is required.</param>
        /// <returns>A new vector with the same number of elements as <paramref name="vector"/>
        /// whose elements contain the magnitude of the corresponding elements
        /// of <paramref name="vector"/>.</returns>
        [CLSCompliant(false)]
        public static Vector<T> GetMagnitude<T>(this Vector<Complex<T>> vector)
        {
            return vector.Map<T>(GetMagnitudeImpl);
        }

        /// <summary>
        /// Gets the phase of the elements of a complex vector.
        /// </summary>
        /// <typeparam name="T">The type of the elements of the vector.
        /// It can be any type that supports basic arithmetic.
        /// </typeparam>
        /// <param name="vector">The vector of which the phase is required.</param>
        /// <returns>A new vector with the same number of elements as <paramref name="vector"/>
        /// whose elements contain the phase of the corresponding elements
        /// of <paramref name="vector"/>.</returns>
        [CLSCompliant(false)]
        public static Vector<T> GetPhase<T>(this Vector<Complex<T>> vector)
        {
            return vector.Map<T>(GetPhaseImpl);
        }

        /// <summary>
        /// Computes the <b>2</b> norm the vector.
        /// </summary>
        /// <include file='InlineDoc.xml' path='InlineDoc/VectorNorms/*'/>
        /// <param name="vector">The vector whose norm is to be calculated.</param>
        /// <returns>The <b>2</b> norm of the vector.</returns>
        [CLSCompliant(false)]
        public static T TwoNorm<T>(this Vector<T> vector)
        {
            // The library's Norm function returns T directly for real element types.
            return vector.Norm(2);
        }

        /// <summary>
        /// Computes the <b>2</b> norm the vector.
        /// </summary>
        /// <include file='InlineDoc.xml' path='InlineDoc/VectorNorms/*'/>
        /// <param name="vector">The vector whose norm is to be calculated.</param>
        /// <returns>The <b>2</b> norm of the vector.</returns>
        [CLSCompliant(false)]
        public static T TwoNorm<T>(this Vector<Complex<T>> vector)
        {
            // Norm on a complex vector returns a Complex<T>; only its real part is returned. For
            // example, a complex result of 5+0i gives 5.
            return vector.Norm(2).Re;
        }

        /// <summary>
        /// Computes the infinity norm of the vector.
        /// </summary>
        /// <include file='InlineDoc.xml' path='InlineDoc/VectorNorms/*'/>
        ///
        /// <param name="vector">The vector whose norm is to be calculated.</param>
        /// <returns>The infinity norm of the vector.</returns>
        [CLSCompliant(false)]
        public static T InfinityNorm<T>(this Vector<T> vector)
        {
            // The infinity norm is the largest absolute value. For example, [3, -7, 2] gives 7.
            return AbsoluteMax(vector);
        }

        /// <summary>
        /// Computes the infinity norm of the vector.
        /// </summary>
        /// <include file='InlineDoc.xml' path='InlineDoc/VectorNorms/*'/>
        ///
        /// <param name="vector">The vector whose norm is to be calculated.</param>
        /// <returns>The infinity norm of the vector.</returns>
        [CLSCompliant(false)]
        public static T InfinityNorm<T>(this Vector<Complex<T>> vector)
        {
            return AbsoluteMax(vector);
        }


        /// <summary>
        /// Computes the '<b>1</b>' norm of the vector.
        /// </summary>
        /// <include file='InlineDoc.xml' path='InlineDoc/VectorNorms/*'/>
        /// <param name="vector">The vector whose norm is to be calculated.</param>
        /// <returns>The '<b>1</b>' norm of the vector.</returns>
        [CLSCompliant(false)]
        public static T OneNorm<T>(this Vector<T> vector)
        {
            return vector.Norm(1);
        }

        /// <summary>
        /// Computes the '<b>1</b>' norm of the vector.
        /// </summary>
        /// <include file='InlineDoc.xml' path='InlineDoc/VectorNorms/*'/>
        /// <param name="vector">The vector whose norm is to be calculated.</param>
        /// <returns>The '<b>1</b>' norm of the vector.</returns>
        [CLSCompliant(false)]
        public static T OneNorm<T>(this Vector<Complex<T>> vector)
        {
            // As with TwoNorm, the complex result is reduced to its real part.
            return vector.Norm(1).Re;
        }

        #region Absolute max
        /// <summary>
        /// Computes the maximum absolute value of elements of a vector.
        /// </summary>
        /// <typeparam name="T">The type of the vector elements.</typeparam>
        /// <param name="vector">The vector.</param>
        /// <param name="index">The index of the element that equals the absolute maximum.</param>
        /// <returns>The maximum of the absolute value of all elements
        /// in <paramref name="vector"/>.</returns>
        /// <remarks>
        /// <para>If the array is multidimensional, the <i>linear index</i> is returned.</para>
        /// </remarks>
        /// <example>
        /// <para>The following example creates a
        /// vector and finds the value and index of the
        /// absolute maximum.</para>
        /// <code language="cs" region="LinearAlgebraTests" source="Mathematics.cs"/>
        /// </example>
        [CLSCompliant(false)]
        public static T AbsoluteMax<T>(this Vector<T> vector, out int index)
        {
            // A negative index is treated as "no element", the case for an empty vector. The
            // result is then NaN, and index stays negative for the caller.
            index = vector.AbsoluteMaxIndex();
            if (index < 0)
                return Operations<T>.NaN;
            // The absolute value is taken from the element itself, so for [3, -7] index is 1 and
            // the result is 7.
            return Operations<T>.Abs(vector.GetValue(index));
        }

        /// <summary>
        /// Computes the maximum absolute value of the elements of a vector.
        /// </summary>
        /// <typeparam name="T">The type of the vector elements.</typeparam>
        /// <param name="vector">The vector.</param>
        /// <param name="index">The index of the element that equals the absolute maximum.</param>
        /// <returns>The maximum of the modulus of all elements
        /// in <paramref name="vector"/>.</returns>
        /// <remarks>
        /// <para>If the array is multidimensional, the <i>linear index</i> is returned.</para>
        /// </remarks>
        [CLSCompliant(false)]
        public static T AbsoluteMax<T>(this Vector<Complex<T>> vector, out int index)
        {
            // The empty case is handled as in the real overload. The result is the modulus, so
            // 3+4i gives 5.
            index = vector.AbsoluteMaxIndex();
            if (index < 0)
                return Operations<T>.NaN;
            return vector.GetValue(index).Magnitude;
        }

        /// <summary>
        /// Computes the maximum absolute value of elements of a vector.
        /// </summary>
        /// <typeparam name="T">The type of the vector elements.</typeparam>
        /// <param name="vector">The vector.</param>
        /// <returns>The maximum of the absolute value of all elements
        /// in <paramref name="vector"/>.</returns>
        /// <remarks>
        /// <para>If the array is multidimensional, the <i>linear index</i> is returned.</para>
        /// </remarks>
        /// <example>
        /// <para>The following example creates a
        /// vector and finds the value and index of the
        /// absolute maximum.</para>
        /// <code language="cs" region="LinearAlgebraTests" source="Mathematics.cs"/>
        /// </example>
        [CLSCompliant(false)]
        public static T AbsoluteMax<T>(this Vector<T> vector)
        {
            int index;
            // The index is discarded; call the overload with the out parameter when the position
            // is needed.
            return AbsoluteMax(vector, out index);
        }

        /// <summary>
        /// Computes the maximum absolute value of the elements of a vector.
        /// </summary>
        /// <typeparam name="T">The type of the vector elements.</typeparam>
        /// <param name="vector">The vector.</param>
        /// <returns>The maximum of the modulus of all elements
        /// in <paramref name="vector"/>.</returns>
        /// <remarks>
        /// <para>If the array is multidimensional, the <i>linear index</i> is returned.</para>
        /// </remarks>
        [CLSCompliant(false)]
        public static T AbsoluteMax<T>(this Vector<Complex<T>> vector)
        {
            int index;
            return AbsoluteMax(vector, out index);
        }
        #endregion
        #region Absolute min

        /// <summary>
        /// Computes the minimum absolute value of elements of a vector.
        /// </summary>
        /// <typeparam name="T">The type of the vector elements.</typeparam>
        /// <param name="vector">The vector.</param>
        /// <returns>The minimum of the absolute value of all elements
        /// in <paramref name="vector"/>.</returns>
        /// <remarks>
        /// <para>If the array is multidimensional, the <i>linear index</i> is returned.</para>
        /// </remarks>
        /// <example>
        /// <para>The following example creates a
        /// vector and finds the value and index of the
        /// smallest element.</para>
        /// <code language="cs" region="LinearAlgebraTests" source="Mathematics.cs"/>
        /// </example>
        [CLSCompliant(false)]
        public static T AbsoluteMin<T>(this Vector<T> vector)
        {
            int index;
            return AbsoluteMin(vector, out index);
        }

        /// <summary>
        /// Computes the minimum absolute value of elements of a vector.
        /// </summary>
        /// <typeparam name="T">The type of the vector elements.</typeparam>
        /// <param name="vector">The vector.</param>
        /// <param name="index">The index of the element that equals the absolute minimum.</param>
        /// <returns>The minimum of the absolute value of all elements
        /// in <paramref name="vector"/>.</returns>
        /// <remarks>
        /// <para>If the array is multidimensional, the <i>linear index</i> is returned.</para>
        /// </remarks>
        [CLSCompliant(false)]
        public static T AbsoluteMin<T>(this Vector<T> vector, out int index)
        {
            // A negative index gives NaN, as for AbsoluteMax. For [-4, 1, -2] the index is 1 and
            // the result is 1.
            index = vector.AbsoluteMinIndex();
            if (index < 0)
                return Operations<T>.NaN;
            return Operations<T>.Abs(vector.GetValue(index));
        }

        /// <summary>
        /// Computes the minimum absolute value of the elements of a vector.
        /// </summary>
        /// <typeparam name="T">The type of the vector elements.</typeparam>
        /// <param name="vector">The vector.</param>
        /// <returns>The minimum of the modulus of all elements
        /// in <paramref name="vector"/>.</returns>
        /// <remarks>
        /// <para>If the array is multidimensional, the <i>linear index</i> is returned.</para>
        /// </remarks>
        [CLSCompliant(false)]
        public static T AbsoluteMin<T>(this Vector<Complex<T>> vector)
        {
            int index;
            return AbsoluteMin(vector, out index);
        }

        /// <summary>
        /// Computes the minimum absolute value of the elements of a vector.
        /// </summary>
        /// <typeparam name="T">The type of the vector elements.</typeparam>
        /// <param name="vector">The vector.</param>
        /// <param name="index">The index of the element that equals the absolute minimum.</param>
        /// <returns>The minimum of the modulus of all elements
        /// in <paramref name="vector"/>.</returns>
        /// <remarks>
        /// <para>If the array is multidimensional, the <i>linear index</i> is returned.</para>
        /// </remarks>
        [CLSCompliant(false)]
        public static T AbsoluteMin<T>(this Vector<Complex<T>> vector, out int index)
        {
            // An empty vector gives NaN; otherwise the result is the smallest modulus.
            index = vector.AbsoluteMinIndex();
            if (index < 0)
                return Operations<T>.NaN;
            return vector.GetValue(index).Magnitude;
        }
        #endregion


        /// <summary>
        /// Converts an instance of <see cref="Vector"/> into
        /// an instance of <see cref="Vector&lt;Double&gt;"/>.
        /// </summary>
        /// <param name="vector">The <see cref="Vector"/> instance to convert.</param>
        /// <returns>A new vector containing the same elements as <paramref name="vector"/>.</returns>
        public static Vector<double> AsGenericVector(this Vector vector)
        {
            // For a dense vector, the new generic vector is built directly on dv.Storage. Any
            // other vector type is first converted with ToDenseVector and then comes back through
            // this branch.
            var dv = vector as Extreme.Mathematics.LinearAlgebra.DenseVector;
            if (!ReferenceEquals(dv, null)) // We want to avoid copying
                return Vector<double>.Create(vector.Length, dv.Storage);
            else
                return AsGenericVector(vector.ToDenseVector());
        }

        /// <summary>
        /// Converts an instance of <see cref="Vector&lt;Double&gt;"/> into
        /// an instance of <see cref="Vector"/>.
        /// </summary>
        /// <param name="vector">The vector to convert.</param>
        /// <returns>A new <see cref="Vector"/> containing the same 
        /// elements as <paramref name="vector"/>.</returns>
        public static Vector AsDoubleVector(this Vector<double> vector)
        {
            // For a dense generic vector, dv.Storage is passed straight to Vector.Create.
            var dv = vector as Generic.LinearAlgebra.DenseVector<double>;
            if (!ReferenceEquals(dv, null)) // We want to avoid copying
                return Vector.Create(vector.Length, dv.Storage);
            // A distributed vector is converted through its LocalCopy. Everything else goes
            // through ToDenseVector. Both paths recurse into the dense branch above.
            var dv1 = vector as DistributedVector<double>;
            if (!ReferenceEquals(dv1, null))
                return AsDoubleVector(dv1.LocalCopy);
            else
                return AsDoubleVector(vector.ToDenseVector());
        }

        /// <summary>
        /// These helpers are passed as delegates to Map, one call per element.
        /// </summary>
        private static T GetRealPartImpl<T>(Complex<T> x)
        {
            return x.Re;
        }
        private static T GetImaginaryPartImpl<T>(Complex<T> x)
        {
            return x.Im;
        }

        private static T GetMagnitudeImpl<T>(Complex<T> x)
        {
            return x.Magnitude;
        }

        private static T GetPhaseImpl<T>(Complex<T> x)
        {
            return x.Phase;
        }
    }
}
