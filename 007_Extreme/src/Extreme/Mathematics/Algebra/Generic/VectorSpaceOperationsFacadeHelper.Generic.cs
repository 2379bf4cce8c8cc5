/*
 * Implements in-place vector kernels over Complex<T> and T elements held in arrays that are
 * addressed from an offset, either contiguously (Array1D) or with a stride (ArraySlice). The
 * kernels are scaling, X += Y, X += a*Y, plain and conjugate dot products, a two-vector rotation
 * update and a fill. Every kernel takes an explicit element count and walks the backing arrays
 * directly. Results are written into X, the first vector argument, or into the only vector; Y and
 * Z are only read, except in the rotation kernel, which rewrites both. Element arithmetic goes
 * through two operation objects resolved once per T by the static constructor, or through the
 * Complex<T> operators. No length checks are made beyond the runtime's array index checks, so
 * callers must pass a size that fits every storage involved.
 */
namespace Extreme.Mathematics.Algebra.Generic
{
    using Extreme.Collections;
    using Extreme.Mathematics;
    using Extreme.Mathematics.Generic;
    using System;

    internal static class VectorSpaceOperationsFacadeHelper<T>
    {
        /// <summary>
        /// Arithmetic on whole complex values. Because the class is generic, each closed type T
        /// gets its own copy of this field and of rng below.
        /// </summary>
        private static IComplexRingOperations<Complex<T>, T> complexRng;
        /// <summary>
        /// Arithmetic on T, used where complex results are built or summed one component at a time.
        /// </summary>
        private static IRingOperations<T> rng;

        /// <summary>
        /// Runs once per T before any kernel is used. A Complex&lt;T&gt; entry in the registry
        /// takes precedence, and the generic ComplexOperations&lt;T&gt; is only a fallback. The
        /// cast of the T lookup throws if the registered object does not implement
        /// IRingOperations&lt;T&gt;.
        /// </summary>
        static VectorSpaceOperationsFacadeHelper()
        {
            VectorSpaceOperationsFacadeHelper<T>.complexRng = (IComplexRingOperations<Complex<T>, T>) TypeAssociationRegistry.GetInstance(typeof(Complex<T>), Locale.InvariantCulture);
            if (VectorSpaceOperationsFacadeHelper<T>.complexRng == null)
            {
                VectorSpaceOperationsFacadeHelper<T>.complexRng = new Extreme.Mathematics.Generic.ComplexOperations<T>();
            }
            VectorSpaceOperationsFacadeHelper<T>.rng = (IRingOperations<T>) TypeAssociationRegistry.GetInstance(typeof(T), Locale.InvariantCulture);
        }

        /// <summary>
        /// Scales size contiguous elements of X by a, in place.
        /// </summary>
        public static void Multiply(int size, Complex<T> a, Array1D<Complex<T>> X)
        {
            Complex<T>[] values = X.Values;
            int offset = X.Offset;
            // Scaling by zero is done with Array.Clear, which resets the slots to the default
            // value of Complex<T> without doing any multiplications.
            if (Operations<Complex<T>>.IsZero(a))
            {
                Array.Clear(values, offset, size);
                return;
            }
            // When a is one the values are left untouched, so the loop only runs for a general
            // factor.
            if (!Operations<Complex<T>>.IsOne(a))
            {
                for (int i = 0; i < size; i++)
                {
                    values[offset + i] = complexRng.Multiply(values[offset + i], a);
                }
            }
        }

        /// <summary>
        /// Strided scaling of X by a. A unit stride is handed to the contiguous overload, which
        /// also takes care of the zero case.
        /// </summary>
        public static void Multiply(int size, Complex<T> a, ArraySlice<Complex<T>> X)
        {
            if (Operations<Complex<T>>.IsOne(a))
            {
                return;
            }
            Complex<T>[] values = X.Values;
            int offset = X.Offset;
            if (X.Stride == 1)
            {
                // A new Array1D over the same array and offset is built, so the contiguous kernel
                // writes into the caller's storage.
                Multiply(size, a, new Array1D<Complex<T>>(X.Values, X.Offset));
                return;
            }
            int stride = X.Stride;
            // The zero case stores complexRng.Zero in each strided slot. Array.Clear cannot be
            // used because the slots are not adjacent.
            if (Operations<Complex<T>>.IsZero(a))
            {
                for (int i = 0; i < size; i++)
                {
                    values[offset + i * stride] = complexRng.Zero;
                }
                return;
            }
            for (int i = 0; i < size; i++)
            {
                values[offset + i * stride] *= a;
            }
        }

        /// <summary>
        /// X += a*Y for contiguous vectors, with the complex product expanded into T operations.
        /// With a = p + qi and Y = c + di, the new real part is x + p*c - q*d and the new imaginary
        /// part is y + p*d + q*c. For example, a = 2i, Y = 1 + i and X = 0 give -2 + 2i.
        /// </summary>
        public static void AddMultiple(int size, Array1D<Complex<T>> X, Complex<T> a, Array1D<Complex<T>> Y)
        {
            Complex<T>[] values = Y.Values;
            int offset = Y.Offset;
            Complex<T>[] array2 = X.Values;
            int num2 = X.Offset;
            T real = a.real;
            T imaginary = a.imaginary;
            // num2 walks X and serves as the loop counter, while offset is advanced separately for
            // Y inside the body.
            for (int i = num2 + size; num2 < i; num2++)
            {
                T c = values[offset].real;
                T d = values[offset].imaginary;
                offset++;
                T x = array2[num2].real;
                T y = array2[num2].imaginary;
                array2[num2] = new Complex<T>(rng.Subtract(rng.Add(x, rng.Multiply(real, c)), rng.Multiply(imaginary, d)), rng.Add(rng.Add(y, rng.Multiply(real, d)), rng.Multiply(imaginary, c)));
            }
        }

        /// <summary>
        /// X += a*Y with a strided X and a contiguous Y, using the Complex&lt;T&gt; operators. Here
        /// Y's index drives the loop and X's index is advanced by its stride.
        /// </summary>
        public static void AddMultiple(int size, ArraySlice<Complex<T>> X, Complex<T> a, Array1D<Complex<T>> Y)
        {
            Complex<T>[] values = Y.Values;
            int offset = Y.Offset;
            Complex<T>[] array2 = X.Values;
            int num2 = X.Offset;
            int stride = X.Stride;
            for (int i = offset + size; offset < i; offset++)
            {
                array2[num2] += a * values[offset];
                num2 += stride;
            }
        }

        /// <summary>
        /// X += a*Y with a contiguous X and a strided Y. The product is expanded into real and
        /// imaginary parts, as in the contiguous overload.
        /// </summary>
        public static void AddMultiple(int size, Array1D<Complex<T>> X, Complex<T> a, ArraySlice<Complex<T>> Y)
        {
            Complex<T>[] values = Y.Values;
            int offset = Y.Offset;
            int stride = Y.Stride;
            Complex<T>[] array2 = X.Values;
            int num2 = X.Offset;
            T real = a.real;
            T imaginary = a.imaginary;
            for (int i = num2 + size; num2 < i; num2++)
            {
                T c = values[offset].real;
                T d = values[offset].imaginary;
                array2[num2] = new Complex<T>(rng.Subtract(rng.Add(array2[num2].Re, rng.Multiply(real, c)), rng.Multiply(imaginary, d)), rng.Add(rng.Add(array2[num2].Im, rng.Multiply(real, d)), rng.Multiply(imaginary, c)));
                offset += stride;
            }
        }

        /// <summary>
        /// X += a*Y with both vectors strided. The end index is computed from X's stride, and the
        /// != test stops exactly there for negative strides as well.
        /// </summary>
        public static void AddMultiple(int size, ArraySlice<Complex<T>> X, Complex<T> a, ArraySlice<Complex<T>> Y)
        {
            Complex<T>[] values = Y.Values;
            int offset = Y.Offset;
            int stride = Y.Stride;
            Complex<T>[] array2 = X.Values;
            int num2 = X.Offset;
            int num3 = X.Stride;
            int num4 = num2 + (size * num3);
            while (num2 != num4)
            {
                array2[num2] += a * values[offset];
                offset += stride;
                num2 += num3;
            }
        }

        /// <summary>
        /// Unconjugated dot product, the sum of X[i]*Y[i], with a strided X and a contiguous Y. It
        /// returns zero when size is zero.
        /// </summary>
        public static Complex<T> BilinearForm(int size, ArraySlice<Complex<T>> X, Array1D<Complex<T>> Y)
        {
            Complex<T>[] values = X.Values;
            int offset = X.Offset;
            int stride = X.Stride;
            Complex<T>[] array2 = Y.Values;
            int num2 = Y.Offset;
            int num3 = num2 + size;
            Complex<T> zero = complexRng.Zero;
            for (int i = num2; i < num3; i++)
            {
                zero = complexRng.Add(zero, complexRng.Multiply(values[offset], array2[i]));
                offset += stride;
            }
            return zero;
        }

        /// <summary>
        /// Swaps the operands so the strided-first overload can be reused. The result is the same
        /// because each term is a single complex product.
        /// </summary>
        public static Complex<T> BilinearForm(int size, Array1D<Complex<T>> X, ArraySlice<Complex<T>> Y)
        {
            return BilinearForm(size, Y, X);
        }

        /// <summary>
        /// Contiguous dot product. The real and imaginary parts are accumulated separately with
        /// rng, and the result is assembled at the end.
        /// </summary>
        public static Complex<T> BilinearForm(int size, Array1D<Complex<T>> X, Array1D<Complex<T>> Y)
        {
            Complex<T>[] values = X.Values;
            int offset = X.Offset;
            Complex<T>[] array2 = Y.Values;
            int num2 = Y.Offset;
            int num3 = num2 + size;
            T re = rng.Zero;
            T im = rng.Zero;
            for (int i = num2; i < num3; i++)
            {
                Complex<T> complex = values[offset++] * array2[i];
                re = rng.Add(re, complex.Re);
                im = rng.Add(im, complex.Im);
            }
            return new Complex<T>(re, im);
        }

        /// <summary>
        /// Dot product with both vectors strided. The loop is bounded by Y's end index, and X's
        /// index advances in step with it.
        /// </summary>
        public static Complex<T> BilinearForm(int size, ArraySlice<Complex<T>> X, ArraySlice<Complex<T>> Y)
        {
            Complex<T>[] values = X.Values;
            int offset = X.Offset;
            int stride = X.Stride;
            Complex<T>[] array2 = Y.Values;
            int num4 = Y.Offset;
            int num5 = Y.Stride;
            int num2 = num4 + (size * num5);
            Complex<T> zero = complexRng.Zero;
            for (int i = num4; i != num2; i += num5)
            {
                zero = complexRng.Add(zero, values[offset] * array2[i]);
                offset += stride;
            }
            return zero;
        }

        /// <summary>
        /// Sum of complexRng.ConjugateMultiply over matching elements, which complexRng defines,
        /// with a strided X and a contiguous Y. The components are accumulated separately, as in
        /// the contiguous plain dot product.
        /// </summary>
        public static Complex<T> ConjugateBilinearForm(int size, ArraySlice<Complex<T>> X, Array1D<Complex<T>> Y)
        {
            Complex<T>[] values = X.Values;
            int offset = X.Offset;
            int stride = X.Stride;
            Complex<T>[] array2 = Y.Values;
            int num2 = Y.Offset;
            int num3 = num2 + size;
            T re = rng.Zero;
            T im = rng.Zero;
            for (int i = num2; i < num3; i++)
            {
                Complex<T> complex = complexRng.ConjugateMultiply(values[offset], array2[i]);
                re = rng.Add(re, complex.Re);
                im = rng.Add(im, complex.Im);
                offset += stride;
            }
            return new Complex<T>(re, im);
        }

        /// <summary>
        /// Conjugate form with a contiguous X and a strided Y. The loop is bounded by Y's end
        /// index, and X's index advances by one per term.
        /// </summary>
        public static Complex<T> ConjugateBilinearForm(int size, Array1D<Complex<T>> X, ArraySlice<Complex<T>> Y)
        {
            Complex<T>[] values = X.Values;
            int offset = X.Offset;
            Complex<T>[] array2 = Y.Values;
            int num2 = Y.Offset;
            int num3 = Y.Stride;
            int num4 = num2 + (size * num3);
            Complex<T> zero = complexRng.Zero;
            for (int i = num2; i != num4; i += num3)
            {
                zero = complexRng.Add(zero, complexRng.ConjugateMultiply(values[offset], array2[i]));
                offset++;
            }
            return zero;
        }

        /// <summary>
        /// Contiguous conjugate form, summing the real and imaginary parts of each
        /// ConjugateMultiply result with rng.
        /// </summary>
        public static Complex<T> ConjugateBilinearForm(int size, Array1D<Complex<T>> X, Array1D<Complex<T>> Y)
        {
            Complex<T>[] values = X.Values;
            int offset = X.Offset;
            Complex<T>[] array2 = Y.Values;
            int num2 = Y.Offset;
            int num3 = num2 + size;
            T re = rng.Zero;
            T im = rng.Zero;
            for (int i = num2; i < num3; i++)
            {
                Complex<T> complex = complexRng.ConjugateMultiply(values[offset++], array2[i]);
                re = rng.Add(re, complex.Re);
                im = rng.Add(im, complex.Im);
            }
            return new Complex<T>(re, im);
        }

        /// <summary>
        /// Conjugate form with both vectors strided. Y's stride bounds the loop, as in the other
        /// both-strided kernels.
        /// </summary>
        public static Complex<T> ConjugateBilinearForm(int size, ArraySlice<Complex<T>> X, ArraySlice<Complex<T>> Y)
        {
            Complex<T>[] values = X.Values;
            int offset = X.Offset;
            int stride = X.Stride;
            Complex<T>[] array2 = Y.Values;
            int num4 = Y.Offset;
            int num5 = Y.Stride;
            int num2 = num4 + (size * num5);
            Complex<T> zero = complexRng.Zero;
            for (int i = num4; i != num2; i += num5)
            {
                zero = complexRng.Add(zero, complexRng.ConjugateMultiply(values[offset], array2[i]));
                offset += stride;
            }
            return zero;
        }

        /// <summary>
        /// Contiguous X += Y, element by element.
        /// </summary>
        public static void PlusEquals(int size, Array1D<Complex<T>> X, Array1D<Complex<T>> Y)
        {
            Complex<T>[] values = Y.Values;
            int offset = Y.Offset;
            Complex<T>[] array2 = X.Values;
            int num2 = X.Offset;
            for (int i = num2 + size; num2 < i; num2++)
            {
                array2[num2] += values[offset++];
            }
        }

        /// <summary>
        /// X += Y where only X is strided. Y's contiguous index drives the loop.
        /// </summary>
        public static void PlusEquals(int size, ArraySlice<Complex<T>> X, Array1D<Complex<T>> Y)
        {
            Complex<T>[] values = Y.Values;
            int offset = Y.Offset;
            Complex<T>[] array2 = X.Values;
            int num2 = X.Offset;
            int stride = X.Stride;
            for (int i = offset + size; offset < i; offset++)
            {
                array2[num2] += values[offset];
                num2 += stride;
            }
        }

        /// <summary>
        /// X += Y where only Y is strided. X's contiguous index drives the loop.
        /// </summary>
        public static void PlusEquals(int size, Array1D<Complex<T>> X, ArraySlice<Complex<T>> Y)
        {
            Complex<T>[] values = Y.Values;
            int offset = Y.Offset;
            int stride = Y.Stride;
            Complex<T>[] array2 = X.Values;
            int num2 = X.Offset;
            for (int i = num2 + size; num2 < i; num2++)
            {
                array2[num2] += values[offset];
                offset += stride;
            }
        }

        /// <summary>
        /// X += Y with both vectors strided, bounded by X's end index.
        /// </summary>
        public static void PlusEquals(int size, ArraySlice<Complex<T>> X, ArraySlice<Complex<T>> Y)
        {
            Complex<T>[] values = Y.Values;
            int offset = Y.Offset;
            int stride = Y.Stride;
            Complex<T>[] array2 = X.Values;
            int num2 = X.Offset;
            int num3 = X.Stride;
            int num4 = num2 + (size * num3);
            while (num2 != num4)
            {
                array2[num2] += values[offset];
                offset += stride;
                num2 += num3;
            }
        }

        /// <summary>
        /// Real dot product of two strided vectors, the sum of X[i]*Y[i] starting from rng.Zero.
        /// </summary>
        public static T BilinearForm(int size, ArraySlice<T> X, ArraySlice<T> Y)
        {
            T[] values = X.Values;
            int offset = X.Offset;
            int stride = X.Stride;
            T[] array2 = Y.Values;
            int num2 = Y.Offset;
            int num3 = Y.Stride;
            int index = num2 + (size * num3);
            T zero = rng.Zero;
            while (num2 != index)
            {
                zero = rng.Add(zero, rng.Multiply(values[offset], array2[num2]));
                offset += stride;
                num2 += num3;
            }
            return zero;
        }

        /// <summary>
        /// Scales a strided real vector in place. A factor of one returns at once, and a factor of
        /// zero delegates to Clear with rng.Zero, so no multiplications are done in either case.
        /// </summary>
        public static void Multiply(int size, T a, ArraySlice<T> X)
        {
            if (!Operations<T>.IsOne(a))
            {
                T[] values = X.Values;
                int offset = X.Offset;
                int stride = X.Stride;
                if (Operations<T>.IsZero(a))
                {
                    VectorSpaceOperationsFacadeHelper<T>.Clear(size, rng.Zero, X);
                }
                else
                {
                    int num3 = stride;
                    int num4 = offset + (size * num3);
                    int index = offset;
                    while (index != num4)
                    {
                        values[index] = rng.Multiply(values[index], a);
                        index += num3;
                    }
                }
            }
        }

        /// <summary>
        /// Real X += Y with both vectors strided. Only X is written.
        /// </summary>
        public static void PlusEquals(int size, ArraySlice<T> X, ArraySlice<T> Y)
        {
            T[] values = Y.Values;
            int offset = Y.Offset;
            int stride = Y.Stride;
            T[] array2 = X.Values;
            int num2 = X.Offset;
            int num3 = X.Stride;
            int num4 = num2 + (size * num3);
            while (num2 != num4)
            {
                array2[num2] = rng.Add(array2[num2], values[offset]);
                offset += stride;
                num2 += num3;
            }
        }

        /// <summary>
        /// Real X += a*Y with both vectors strided, using one multiply and one add per element.
        /// </summary>
        public static void AddMultiple(int size, ArraySlice<T> X, T a, ArraySlice<T> Y)
        {
            T[] values = Y.Values;
            int offset = Y.Offset;
            int stride = Y.Stride;
            T[] array2 = X.Values;
            int num2 = X.Offset;
            int num3 = X.Stride;
            int index = num2 + (size * num3);
            while (num2 != index)
            {
                array2[num2] = rng.Add(array2[num2], rng.Multiply(a, values[offset]));
                offset += stride;
                num2 += num3;
            }
        }

        /// <summary>
        /// Computes X = a*X + b*Y in place. For example, a = 2, b = 3, X = 1 and Y = 4 give 14.
        /// </summary>
        public static void Add(int size, T a, ArraySlice<T> X, T b, ArraySlice<T> Y)
        {
            // A factor of one reduces the update to X += b*Y, so the cheaper AddMultiple kernel is
            // used.
            if (Operations<T>.IsOne(a))
            {
                AddMultiple(size, X, b, Y);
                return;
            }
            T[] values = Y.Values;
            int offset = Y.Offset;
            int num = Y.Stride;
            T[] array2 = X.Values;
            int num4 = X.Offset;
            int num5 = X.Stride;
            // index is the position of X's last element, and the <= test walks up to it. With size
            // zero, index lies one stride before the start, so no element is touched when the
            // stride is positive.
            int index = num4 + ((size - 1) * num5);
            while (num4 <= index)
            {
                array2[num4] = rng.Add(rng.Multiply(a, array2[num4]), rng.Multiply(b, values[offset]));
                offset += num;
                num4 += num5;
            }
        }

        /// <summary>
        /// Fused single pass that updates X += a*Y and returns the dot product of Y and Z, reading
        /// each Y element only once. For example, X = [1,1], a = 2, Y = [3,4] and Z = [5,6] leave X
        /// = [7,9] and return 3*5 + 4*6 = 39.
        /// </summary>
        public static T BilinearForm(int size, ArraySlice<T> X, T a, ArraySlice<T> Y, ArraySlice<T> Z) 
        {
            // The local names starting with x refer to Y, and those starting with v refer to X,
            // the vector that is written.
            T[] xArr = Y.Values;
            int xOffset = Y.Offset;
            int xStride = Y.Stride;
            T[] zArr = Z.Values;
            int zOffset = Z.Offset;
            int zStride = Z.Stride;

            T[] vArr = X.Values;
            int vStride = X.Stride;
            int vOffset = X.Offset;
            int vOffsetFinal = vOffset + size * vStride;

            T sum = rng.Zero;
            while (vOffset != vOffsetFinal)
            {
                T x = xArr[xOffset];
                vArr[vOffset] = rng.Add(vArr[vOffset], rng.Multiply(a, x));
                sum = rng.Add(sum, rng.Multiply(x, zArr[zOffset]));

                xOffset += xStride;
                zOffset += zStride;
                vOffset += vStride;
            }
            return sum;
        }

        /// <summary>
        /// Updates X and Y together: X' = a*X + b*Y and Y' = a*Y - b*X. With a = cos t and b = sin
        /// t this is a plane rotation. For example, a = 0, b = 1, X = 1 and Y = 2 give X' = 2 and
        /// Y' = -1.
        /// </summary>
        public static void MultiplyTwoSidedByScalar(int size, ArraySlice<T> X, ArraySlice<T> Y, T a, T b)
        {
            T[] values = X.Values;
            int offset = X.Offset;
            int stride = X.Stride;
            T[] array2 = Y.Values;
            int num2 = Y.Offset;
            int num3 = Y.Stride;
            int index = num2 + ((size - 1) * num3);
            while (num2 <= index)
            {
                // Both old values are saved before any write. Without this, the update of Y would
                // read the new X instead of the old one.
                T zero = values[offset];
                T num6 = array2[num2];
                values[offset] = rng.Add(rng.Multiply(a, zero), rng.Multiply(b, num6));
                array2[num2] = rng.Subtract(rng.Multiply(a, num6), rng.Multiply(b, zero));
                offset += stride;
                num2 += num3;
            }
        }

        /// <summary>
        /// Writes v into size strided slots of X. Multiply uses it with rng.Zero to scale by zero.
        /// </summary>
        public static void Clear(int size, T v, ArraySlice<T> X)
        {
            T[] values = X.Values;
            int index = X.Offset;
            int offsetFinal = index + size * X.Stride;
            while (index != offsetFinal)
            {
                values[index] = v;
                index += X.Stride;
            }
        }
    }
}
