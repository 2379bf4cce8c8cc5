using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Represents a range of indices.
    /// </summary>
    /// <remarks>
    /// <para>The <b>Range</b> is used for slicing vectors and matrices.</para>
    /// </remarks>
    /// <example>
    /// <para>The following C# example shows how to use a <b>Range</b> for slicing vectors.</para>
    /// <code>
    /// // Return the second and third element of a vector.
    /// vector[new Range(1, 2)] = 0.0;
    /// 
    /// // Return every second element.
    /// vector[new Range(0, vector.Length-2, 2)] 
    /// </code>
    /// <para>And the same code in VB.NET:</para>
    /// <code>
    /// ' Return the second and third element of a vector.
    /// vector(New Range(1, 2)) = 0.0
    /// 
    /// ' Return every second element.
    /// vector(New Range(0, vector.Length-2, 2)) 
    /// </code>
    /// </example>
    [DebuggerDisplay("{StartIndex}:{Stride}:{EndIndex}")]
    public struct Range : IEnumerable<int>
    {
        /// <summary>
        /// Represents the entire range.
        /// </summary>
        public static readonly Range All = new Range();
        
        /// <summary>
        /// Internal so code in this assembly can read the fields directly.
        /// </summary>
        internal int startIndex, stride, endIndex;
      
        /// <summary>
        /// Initializes a new instance of the <see cref="Range"/> structure using the specified start and end indices.
        /// </summary>
        /// <param name="startIndex">The zero-based index of the start of the range.</param>
        /// <param name="endIndex">The zero-based inclusive index of the last value in the range.</param>
        public Range(int startIndex, int endIndex)
        {
            this.startIndex = startIndex;
            this.endIndex = endIndex;
            // The two-argument form always steps by one.
            this.stride = 1;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Range"/> structure using the specified start index, end index, and stride.
        /// </summary>
        /// <param name="startIndex">The zero-based index of the start of the <see cref="Range"/>. </param>
        /// <param name="endIndex">The zero-based index of the last value in the <see cref="Range"/>.</param>
        /// <param name="stride">The number of elements to step forward after each index in the range.</param>
        public Range(int startIndex, int endIndex, int stride)
        {
            this.startIndex = startIndex;
            this.endIndex = endIndex;
            this.stride = stride;
        }

        /// <summary>
        /// Gets the zero-based index of the start of the range.
        /// </summary>
        public int StartIndex => startIndex;
        /// <summary>
        /// Gets the zero-based index of the end of the range (inclusive).
        /// </summary>
        public int EndIndex => endIndex;
        /// <summary>
        /// Gets the increment pattern of the range.
        /// </summary>
        public int Stride => stride;

        /// <summary>The indexes of the range, from StartIndex to EndIndex (inclusive) in steps of Stride.</summary>
        public IEnumerator<int> GetEnumerator()
        {
            for (int i = startIndex; stride > 0 ? i <= endIndex : stride < 0 && i >= endIndex; i += stride)
                yield return i;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        #region Operator overloads and overrides
        /// <summary>
        /// Determines if two ranges are equal.
        /// </summary>
        /// <param name="range1">The first <see cref="Range"/> structure.</param>
        /// <param name="range2">The second <see cref="Range"/> structure.</param>
        /// <returns><b>true</b> if the two ranges have the same start index, end index and stride; otherwise, <b>false</b>.</returns>
        public static bool operator ==(Range range1, Range range2)
        {
            // Compares all three fields. Keep this in step with != and Equals.
            if (range1.startIndex != range2.startIndex)
                return false;
            if (range1.endIndex != range2.endIndex)
                return false;
            if (range1.stride != range2.stride)
                return false;
            return true;
        }
        /// <summary>
        /// Determines if two ranges are different.
        /// </summary>
        /// <param name="range1">The first <see cref="Range"/> structure.</param>
        /// <param name="range2">The second <see cref="Range"/> structure.</param>
        /// <returns><b>true</b> if the two ranges do not have the same start index, end index and stride; otherwise, <b>false</b>.</returns>
        public static bool operator !=(Range range1, Range range2)
        {
            // The exact negation of ==. Change both together.
            if (range1.startIndex == range2.startIndex &&
                range1.endIndex == range2.endIndex &&
                range1.stride == range2.stride)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Determines whether the current <see cref="Range"/> object has the same start index, end index and stride as another <see cref="Range"/> object.
        /// </summary>
        /// <param name="obj">An <see cref="System.Object"/>.</param>
        /// <returns><b>true</b> if <i>obj</i> is a <see cref="Range"/> object that has the same start index, end index and stride; otherwise, <b>false</b>.</returns>
        public override bool Equals(object obj) => base.Equals(obj);
        /// <summary>
        /// A hash function for the <see cref="Range"/> structure.
        /// </summary>
        /// <returns>A hash code.</returns>
        /// <remarks>
        /// <para>The return value differs from <see cref="System.Object.GetHashCode">System.Object.GetHashCode</see>.</para>
        /// </remarks>
        public override int GetHashCode() => base.GetHashCode();
        #endregion
    }
}
