/*
 * Copies, fills, gathers and swaps runs of elements between two kinds of views over a backing
 * array: ArraySlice, whose element k sits at Values[Offset + k * Stride], and Array1D, whose
 * element k sits at Values[Offset + k]. The general Copy and the indexed Copy first offer the work
 * to an object obtained from CoreImplementations<A>, and fall back to the managed loops here only
 * when none is returned. The general Copy then picks the overload that matches which sides have a
 * stride of 1, so contiguous data avoids stride arithmetic. All members are static and keep no
 * state, and they take length and offsets as given, leaving bounds to the runtime's array checks.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    /// <summary>
    /// Encapsulates common operations required by generic code, to facilitate
    /// the replacement of these with type-specific versions.
    /// </summary>
    /// <typeparam name="A">The type of the operands.</typeparam>
    internal static class EX<A>
    {
        #region Array copy


        /// <summary>
        /// Copies a multiple elements from one array to another.
        /// </summary>
        /// <param name="length"></param>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        public static void Copy(int length, ArraySlice<A> source, ArraySlice<A> destination)
        {
            // Filled through the out argument of O; it is used only when that call returns true.
            ILinearAlgebraOperations<A> implementation;
            // When O returns true, the copy is handed off and the method returns at once, so none
            // of the stride-based branches below run.
            if (CoreImplementations<A>.O(out implementation))
            {
                implementation.Copy(length, source, destination);
                return;
            }
            // Dispatch on the two strides: each side with stride 1 is converted to an Array1D, so
            // the chosen overload indexes it without multiplying by the stride. With both strides
            // 1 this reaches the plain contiguous loop, and with neither it goes to CopyStrided.
            if (source.Stride == 1)
            {
                Array1D<A> sa = source.AsArray1D();
                if (destination.Stride == 1)
                {
                    Array1D<A> da = destination.AsArray1D();
                    Copy(length, sa, da);
                }
                else
                    Copy(length, sa, destination);
            }
            else if (destination.Stride == 1)
            {
                Array1D<A> da = destination.AsArray1D();
                Copy(length, source, da);
            }
            else
                CopyStrided(length, source, destination);
        }

        /// <summary>
        /// Indexed copy: element i of indices receives the source element at linear offset
        /// linearOffsets[i]. A sparse implementation from CoreImplementations&lt;A&gt; takes the
        /// work when O returns true; otherwise the managed Gather does it.
        /// </summary>
        public static void Copy(int length, ArraySlice<A> sourceSlice, Array1D<A> indices,
            Array1D<int> linearOffsets)
        {
            ISparseLinearAlgebraOperations<A> spImplementation;
            if (CoreImplementations<A>.O(out spImplementation))
            {
                spImplementation.Gather(length, sourceSlice, indices, linearOffsets);
                return;
            }

            Gather(length, sourceSlice, indices, linearOffsets);
        }

        /// <summary>
        /// Gathers elements of a strided array at the given offsets into a contiguous array.
        /// </summary>
        /// <param name="length"></param>
        /// <param name="source"></param>
        /// <param name="indices"></param>
        /// <param name="linearOffsets"></param>
        public static void Gather(int length, ArraySlice<A> source, Array1D<A> indices,
            Array1D<int> linearOffsets)
        {
            // Despite its name, sourceArray is the destination: the gathered values are written
            // into indices.Values, starting at indices.Offset.
            var sourceArray = indices.Values;
            var sag = source.Values;
            var linearOffsetArray = linearOffsets.Values;

            var indexStart = indices.Offset;
            var sourceBase = source.Offset;
            var offsetStart = linearOffsets.Offset;
            var stride = source.Stride;

            // With stride 1 the multiplication is skipped; both branches compute the address
            // sourceBase + stride * linearOffsets[i]. Example: stride 4, source offset 1 and
            // linear offsets [0, 2] read Values[1] and Values[9].
            if (stride == 1)
            {
                for (int i = 0; i < length; i++)
                {
                    sourceArray[i + indexStart] = sag[linearOffsetArray[i + offsetStart] + sourceBase];
                }
            }
            else
            {
                for (int i = 0; i < length; i++)
                {
                    // Compute address
                    sourceArray[i + indexStart] = sag[stride * linearOffsetArray[i + offsetStart] + sourceBase];
                }
            }
        }

        /// <summary>
        /// Fills length consecutive elements starting at destination.Offset with value; a length of
        /// 0 writes nothing.
        /// </summary>
        public static void SetValue(int length, A value, Array1D<A> destination)
        {
            var destinationArray = destination.Values;
            var destinationBase = destination.Offset;
            for (int i = 0; i < length; i++)
                destinationArray[destinationBase + i] = value;
        }

        /// <summary>SetValue, under the name the level-2 helpers (Blas2) call it by.</summary>
        public static void O(int length, A value, Array1D<A> destination) { SetValue(length, value, destination); }

        /// <summary>
        /// A stride of 1 is rewrapped as an Array1D over the same array and offset, so the
        /// contiguous overload does the fill. Any other stride writes every Stride-th element; for
        /// example, offset 2, stride 3 and length 3 write indices 2, 5 and 8.
        /// </summary>
        public static void SetValue(int length, A value, ArraySlice<A> destination)
        {
            var destinationArray = destination.Values;
            var destinationBase = destination.Offset;
            if (destination.Stride == 1)
                SetValue(length, value, new Array1D<A>(destinationArray, destinationBase));
            else
            {
                var destinationStride = destination.Stride;
                for (int i = 0; i < length; i++)
                    destinationArray[destinationBase + i * destinationStride] = value;
            }
        }

        /// <summary>
        /// Copies a multiple elements from one array to another.
        /// </summary>
        /// <param name="length"></param>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        public static void Copy(int length, ArraySlice<A> source, Array1D<A> destination)
        {

            // The index counts up from -length to 0, so the loop test is a compare with zero. dest
            // is shifted by length so that dest + index starts at destination.Offset. Example:
            // length 3 and offset 5 give index -3 and dest 8, writing indices 5, 6 and 7 while the
            // source position advances by its stride.
            int index = -length;
            int dest = destination.Offset - index;
            int source0 = source.Offset;
            int sourceStride = source.Stride;
            var sourceArray = source.Values;
            var destinationArray = destination.Values;
            while (index != 0)
            {
                destinationArray[dest + index] = sourceArray[source0];
                index++;
                source0 += sourceStride;
            }
        }
        /// <summary>
        /// Copies a multiple elements from one array to another.
        /// </summary>
        /// <param name="length"></param>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        public static void Copy(int length, Array1D<A> source, ArraySlice<A> destination)
        {

            // Same negative-counter scheme as the previous overload, mirrored: source0 + index
            // walks the contiguous source from source.Offset, while destinationIndex steps by the
            // destination stride.
            int index = -length;
            int source0 = source.Offset - index;
            int destinationIndex = destination.Offset;
            int destinationStride = destination.Stride;
            var sourceArray = source.Values;
            var destinationArray = destination.Values;
            while (index != 0)
            {
                destinationArray[destinationIndex] = sourceArray[source0 + index];
                index++;
                destinationIndex += destinationStride;
            }
        }

        /// <summary>
        /// Copies a multiple elements from one array to another.
        /// </summary>
        /// <param name="length"></param>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        public static void Copy(int length, Array1D<A> source, Array1D<A> destination)
        {
            A[] sa = source.Values;

            int source0 = source.Offset;
            A[] da = destination.Values;
            int destIndex = destination.Offset;
            // end is exclusive, so exactly length elements are copied and a length of 0 copies
            // nothing.
            int end = destIndex + length;
            // No need to check if the array is contiguous, just copy anyway.
            for (int i = destIndex; i < end; i++)
                da[i] = sa[source0++];
        }
        /// <summary>
        /// Copies a multiple elements from one array to another.
        /// </summary>
        /// <param name="length"></param>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        public static void CopyStrided(int length, ArraySlice<A> source, ArraySlice<A> destination)
        {

            var sourceStride = source.Stride;

            // The loop ends when the source position reaches Offset + length * Stride, one stride
            // past the last element read. For example, offset 2, stride 3 and length 4 read
            // indices 2, 5, 8 and 11 and stop at 14. The destination advances by its own stride
            // independently.
            int sourceIndex = source.Offset + length * sourceStride;
            int destinationIndex = destination.Offset;
            int destinationStride = destination.Stride;
            var sourceArray = source.Values;
            var destinationArray = destination.Values;
            int i = source.Offset;
            while (i != sourceIndex)
            {
                destinationArray[destinationIndex] = sourceArray[i];
                destinationIndex += destinationStride;
                i += sourceStride;
            }
        }

        #endregion
        #region Array elementwise swap

        /// <summary>
        /// Swaps length elements between a strided slice and a contiguous run, one element at a
        /// time through a temporary. It uses the same negative-counter scheme as Copy, so endIndex
        /// + index starts at secondSlice.Offset.
        /// </summary>
        public static void Exchange(int length, ArraySlice<A> firstSlice, Array1D<A> secondSlice)
        {

            int index = -length;
            int endIndex = secondSlice.Offset - index;
            int firstIndex = firstSlice.Offset;
            int stride = firstSlice.Stride;
            var firstArray = firstSlice.Values;
            var secondArray = secondSlice.Values;
            while (index != 0)
            {
                var temp = firstArray[firstIndex];
                firstArray[firstIndex] = secondArray[endIndex + index];
                secondArray[endIndex + index] = temp;
                index++;
                firstIndex += stride;
            }
        }

        /// <summary>
        /// Mirror of the previous Exchange with the contiguous run first: firstIndex + index walks
        /// it from firstArray.Offset, while secondIndex steps by the slice's stride.
        /// </summary>
        public static void Exchange(int length, Array1D<A> firstArray, ArraySlice<A> secondArray)
        {

            int index = -length;
            int firstIndex = firstArray.Offset - index;
            int secondIndex = secondArray.Offset;
            int stride = secondArray.Stride;
            var firstArrayElements = firstArray.Values;
            var secondArrayElements = secondArray.Values;
            while (index != 0)
            {
                var temp = firstArrayElements[firstIndex + index];
                firstArrayElements[firstIndex + index] = secondArrayElements[secondIndex];
                secondArrayElements[secondIndex] = temp;
                index++;
                secondIndex += stride;
            }
        }

        /// <summary>
        /// Contiguous swap of length elements; end is exclusive on the second array, and the first
        /// array's index advances in step with it.
        /// </summary>
        public static void Exchange(int length, Array1D<A> firstArray, Array1D<A> secondArray)
        {
            A[] ga = firstArray.Values;

            int firstIndex = firstArray.Offset;
            A[] da = secondArray.Values;
            int secondIndex = secondArray.Offset;
            int end = secondIndex + length;
            for (int i = secondIndex; i < end; i++)
            {
                A tmp = ga[firstIndex];
                ga[firstIndex++] = da[i];
                da[i] = tmp;
            }
        }

        /// <summary>
        /// The loop bound comes from the first slice's stride alone, held in secondStride, while
        /// the second slice advances by its own stride in secondStride2, so the two strides may
        /// differ. A length of 0 makes the bound equal to the start, and nothing is swapped.
        /// </summary>
        public static void Exchange(int length, ArraySlice<A> firstSlice, ArraySlice<A> secondSlice)
        {

            var secondStride = firstSlice.Stride;

            int firstStart = firstSlice.Offset + length * secondStride;
            int secondIndex = secondSlice.Offset;
            int secondStride2 = secondSlice.Stride;
            var firstArray = firstSlice.Values;
            var secondArray = secondSlice.Values;
            int firstIndex = firstSlice.Offset;
            while (firstIndex != firstStart)
            {
                A temp = firstArray[firstIndex];
                firstArray[firstIndex] = secondArray[secondIndex];
                secondArray[secondIndex] = temp;
                secondIndex += secondStride2;
                firstIndex += secondStride;
            }
        }
        #endregion
    }
}
