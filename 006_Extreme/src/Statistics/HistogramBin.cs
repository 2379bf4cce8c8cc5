using System;
using System.Xml.Serialization;
using System.Data;
using System.Data.Common;

namespace Extreme.Statistics
{
    /// <summary>
    /// Represents the value of a histogram bin.
    /// </summary>
    public sealed class HistogramBin  :DataArrayElement
    {
        /// <summary>
        /// Gets an instance that represents an empty histogram bin.
        /// </summary>
        public readonly static HistogramBin Empty = 
            new HistogramBin(null, 0);

        /// <summary>
        /// Initializes a new instance of the <see cref="HistogramBin"/> class.
        /// </summary>
        /// <param name="histogram">The parent histogram object.</param>
        /// <param name="binIndex">Index of bin.</param>
        internal HistogramBin(Histogram histogram, int binIndex)
            : base(histogram, binIndex)
        {
        }

        /// <summary>
        /// Gets the lower bound of this bin.
        /// </summary>
        /// <value>The lower bound.</value>
        public double LowerBound
        {
            get
            {
	            if (Parent == null)
	            {
		            ThrowException.InvalidOperation(Resources.GetString("hNotForEmptyBin"));
	            }

	            // The bounds are taken from the first scale of the parent, which must be a
	            // NumericalScale for the cast to succeed.
	            return ((NumericalScale)Parent.GetScale(0)).GetLowerBound(Index);
            }
        }

        /// <summary>
        /// Gets the upper bound of this bin.
        /// </summary>
        /// <value>The upper bound.</value>
        public double UpperBound
        {
            get
            {
	            if (Parent == null)
	            {
		            ThrowException.InvalidOperation(Resources.GetString("hNotForEmptyBin"));
	            }

	            return ((NumericalScale)Parent.GetScale(0)).GetUpperBound(Index);
            }
        }

        /// <summary>
        /// Gets the width of this bin.
        /// </summary>
        /// <value>The width of this histogram bin.</value>
        public double Width
        {
            get
            {
	            if (Parent == null)
	            {
		            ThrowException.InvalidOperation(Resources.GetString("hNotForEmptyBin"));
	            }

	            NumericalScale scale = (NumericalScale)Parent.GetScale(0);
	            return scale.GetUpperBound(Index) - scale.GetLowerBound(Index);
            }
        }

        /// <summary>
        /// Gets the index of this bin.
        /// </summary>
        /// <value>The index of this histogram bin.</value>
        public new int Index
        {
            get
            {
                if (Parent == null)
                {
                    ThrowException.InvalidOperation(Resources.GetString("hNotForEmptyBin"));
                }

                return base.Index;
            }
        }

        /// <summary>
        /// Gets the relative frequency of the bin on a 0 - 1 scale.
        /// </summary>
        /// <returns>The relative frequency of this bin.</returns>
        public double RelativeFrequency
        {
            get
            {
                if (Parent == null)
                {
                    ThrowException.InvalidOperation(Resources.GetString("hNotForEmptyBin"));
                }

                // A histogram whose TotalValue is zero gives NaN here, because 0/0 in double
                // arithmetic is NaN.
                return Value / ((Histogram)Parent).TotalValue;
            }
        }
    }
}
