using System;
using System.Text;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Statistics
{
    /// <summary>
    /// Represents a multi-dimensional array of numerical values.
    /// </summary>
    /// <remarks>
    /// <para>This class and its derived classes provide a concrete implementation of the
    /// mathematical concept of a multi-dimensional array (or tensor). A vector represents
    /// a tensor of rank (number of dimensions) 1. A matrix is a tensor of rank 2.</para>
    /// </remarks>
    /// <seealso cref="Vector"/>
    public abstract class DataArrayBase
    {
        /// <summary>
        /// The dimensionality of the array.
        /// </summary>
        private int rank;

        /// <summary>
        /// Length of the values array including the extra-index slots; set only by SetScales, so it
        /// stays zero for arrays built through the other constructors.
        /// </summary>
        private int dataLength;

        /// <summary>
        /// Contains the length of each dimension.
        /// </summary>
        internal int[] dimension;

        /// <summary>
        /// Contains the index strides for each dimension.
        /// </summary>
        internal int[] stride;

        /// <summary>
        /// Contains the categorical scales upon which the array is defined.
        /// </summary>
        private CategoricalScale[] scale;

        /// <summary>
        /// Extra indexes are marker objects (such as a marginal total) that address slots placed
        /// after the regular levels of each dimension.
        /// </summary>
        private object[] extraIndexes = emptyData;

        /// <summary>
        /// The element values in this array.
        /// </summary>
        internal double[] values;

        /// <summary>
        /// The total number of items in the array.
        /// </summary>
        internal int totalItems;

        /// <summary>
        /// Initializes a new instance of this class for arbitrary rank.
        /// </summary>
        protected DataArrayBase(int rank)
        {
            // Only the rank is fixed here; values, scales and dimensions stay unset until SetScale
            // or SetScales is called.
            this.rank = rank;
            this.dimension = new int[rank];
            this.scale = new CategoricalScale[rank];
            this.stride = new int[rank];
            // The first dimension is always contiguous, so GetLinearIndex can use indexes[0]
            // without a multiplier.
            this.stride[0] = 1;
        }

        /// <summary>
        /// Initializes a new instance of this class for rank 1 and length equal to the size
        /// of the specified scale.
        /// </summary>
        /// <param name="scale">The categorical scale associated with the vector.</param>
        protected DataArrayBase(CategoricalScale scale)
        {
            // The array length follows the scale's level count; no extra-index slots are reserved
            // by this constructor.
            if (scale == null) ThrowException.ArgumentNull("scale");
            this.rank = 1;
            this.dimension = new int[1];
            this.scale = new CategoricalScale[1];
            this.stride = new int[1];
            this.stride[0] = 1;
            this.scale[0] = scale;
            this.dimension[0] = scale.Count;
            this.values = new double[this.dimension[0]];
            this.totalItems = scale.Count;
        }

        /// <summary>
        /// Sets the scale for the specified dimension.
        /// </summary>
        /// <param name="scale">The scale.</param>
        /// <param name="extraIndexes">The extra indexes.</param>
        protected void SetScale(CategoricalScale scale, object[] extraIndexes)
        {
            // A null extraIndexes is replaced by an empty array so that the Length and IndexOf
            // calls below never see null.
            if (scale == null) ThrowException.ArgumentNull("scale");
            this.extraIndexes = extraIndexes;
            if (this.extraIndexes == null) this.extraIndexes = new object[0];
            // Checked after extraIndexes is assigned, so a failed call still replaces the extra
            // indexes.
            if (this.rank != 1)
                throw new RankException(Resources.GetString("dataNotRank1"));
            this.scale[0] = scale;
            this.dimension[0] = scale.Count;
            // Extra indexes occupy the slots just after the regular levels; for example 3 levels
            // and 1 extra index give 4 values.
            this.values = new double[this.dimension[0] + this.extraIndexes.Length];
            // Length counts only regular levels, never the extra-index slots.
            this.totalItems = scale.Count;
        }

        /// <summary>
        /// Sets the scales.
        /// </summary>
        /// <param name="scales">The scales.</param>
        /// <param name="extraIndexes">The extra indexes.</param>
        protected void SetScales(CategoricalScale[] scales, Object[] extraIndexes)
        {
            if (scales == null) ThrowException.ArgumentNull("scales");
            this.extraIndexes = extraIndexes;
            // Scales are copied into the existing array, so scales must have at least Rank
            // elements.
            Array.Copy(scales, this.scale, scales.Length);
            this.totalItems = 1;
            for (int i = 0; i < this.Rank; i++)
            {
                // Each stride spans the previous dimension including its extra slots; for
                // dimensions 3 and 4 with one extra index, strides are 1 and 4.
                this.dimension[i] = this.scale[i].Count;
                if (i == 0) this.stride[i] = 1;
                else this.stride[i] = this.stride[i - 1] *
                    (this.dimension[i - 1] + this.extraIndexes.Length);
                // The item count multiplies regular levels only: 3 by 4 gives 12.
                this.totalItems *= this.dimension[i];
            }
            // Storage covers every extra slot in every dimension: with strides 1 and 4 and
            // dimensions 3 and 4 plus one extra, this is 4 * 5 = 20.
            this.dataLength = this.stride[this.rank - 1] * (this.dimension[this.rank - 1] + this.extraIndexes.Length);
            this.values = new Double[this.dataLength];
        }

        /// <summary>
        /// Gets the data length.
        /// </summary>
        /// <value>The data length.</value>
        protected int DataLength
        {
            get { return this.dataLength; }
        }

        /// <summary>
        /// Gets the values array associated with the vector, which is used to access the
        /// array elements in overriding methods for performance reasons.
        /// </summary>
        /// <returns>An array of vector element values.</returns>
        protected double[] GetValuesArray()
        {
            return this.values;
        }

        /// <summary>
        /// Computes the index of the linear array entry corresponding to the
        /// specified multi-dimensional index.
        /// </summary>
        protected int GetLinearIndex(int[] indexes)
        {
            if (indexes == null)
                ThrowException.ArgumentNull("indexes");
            if (indexes.Length != this.rank)
                throw new RankException();
            // The indexes are not range-checked, so an out-of-range level can land in another
            // element or outside the array.
            int index = indexes[0];
            for (int i = 1; i < this.rank; i++)
            {
                index += indexes[i] * this.stride[i];
            }
            return index;
        }
        
        /// <summary>
        /// Gets the dimension(s) (number of indexes necessary to uniquely specify an element
        /// in this array).
        /// </summary>
        /// <returns>The dimension(s) of this array.</returns>
        public int Rank
        {
            get { return this.rank; }
        }

        /// <summary>
        /// Returns the dimension of the associated CategoricalScale.
        /// </summary>
        public int GetLength(int dimension)
        {
            if (dimension < 0 || dimension >= this.rank)
                ThrowException.ArgumentOutOfRange("dimension");
            return this.dimension[dimension];
        }

        /// <summary>
        /// Resets all values in the array to zero.
        /// </summary>
        public virtual void Clear()
        {
            // Clears the extra-index slots as well as the regular elements.
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = 0;
            }
        }

        /// <summary>
        /// Returns the total number of items in the array.
        /// </summary>
        public int Length
        {
            // Excludes extra-index slots, so this can be smaller than the values array.
            get { return this.totalItems; }
        }

        /// <summary>
        /// Returns the categorical scale underlying the specified dimension of
        /// the array.
        /// </summary>
        public CategoricalScale GetScale(int dimension)
        {
            if (dimension < 0 || dimension >= this.rank)
                ThrowException.ArgumentOutOfRange("dimension");
            return this.scale[dimension];
        }

        /// <summary>
        /// Returns the array index corresponding to the specified level index in a vector (rank 1).
        /// </summary>
        public int GetLinearIndex(Object index)
        {
            if (rank != 1)
                throw new RankException(Resources.GetString("dataNotRank1"));

            // Extra indexes are matched first, so a marker object never reaches the scale's Map.
            int extra = Array.IndexOf(extraIndexes, index);
            if (extra >= 0)
                return dimension[0] + extra;

            // The result is whatever Map returns for an unknown level; no check is made here.
            return scale[0].Map(index);
        }

        /// <summary>
        /// Returns the array index corresponding to the specified level indexes in a matrix (rank 2).
        /// </summary>
        public int GetLinearIndex(Object index1, Object index2)
        {
            if (this.rank != 2)
                throw new RankException(Resources.GetString("dataNotRank2"));

            int extra1 = Array.IndexOf(extraIndexes, index1);
            // Each argument may be a level or an extra index, so a row total and a grand total
            // share the same addressing.
            int linIndex1 = extra1 < 0 ? scale[0].Map(index1) : this.dimension[0] + extra1;
            int extra2 = Array.IndexOf(extraIndexes, index2);
            int linIndex2 = extra2 < 0 ? scale[1].Map(index2) : this.dimension[1] + extra2;
            // Only stride[1] is needed because the first dimension has unit stride.
            return linIndex1 + this.stride[1] * linIndex2;
        }

        /// <summary>
        /// Returns the array index corresponding to the specified level indexes in a rank 3 array.
        /// </summary>
        public int GetLinearIndex(Object index1, Object index2, Object index3)
        {
            if (this.rank != 3)
                throw new RankException(Resources.GetString("dataNotRank3"));

            int extra1 = Array.IndexOf(extraIndexes, index1);
            int linIndex1 = extra1 < 0 ? scale[0].Map(index1) : this.dimension[0] + extra1;
            int extra2 = Array.IndexOf(extraIndexes, index2);
            int linIndex2 = extra2 < 0 ? scale[1].Map(index2) : this.dimension[1] + extra2;
            int extra3 = Array.IndexOf(extraIndexes, index3);
            int linIndex3 = extra3 < 0 ? scale[2].Map(index3) : this.dimension[2] + extra3;
            // All three dimensions share the one extraIndexes list.
            return linIndex1 + this.stride[1] * linIndex2 +
                this.stride[2] * linIndex3;
        }

        /// <summary>
        /// Shared empty default so rank-1 arrays built without SetScale still have a non-null
        /// extra-index list.
        /// </summary>
        private static object[] emptyData = new object[0];
    }
}
