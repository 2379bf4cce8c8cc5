using System;
using Extreme.Statistics.Tests;
using Extreme.Statistics.Distributions;
using Extreme.Mathematics;

namespace Extreme.Statistics
{
    /// <summary>
    /// Represents a one-dimensional frequency table.
    /// </summary>
    public class Histogram: DataArrayBase, ICloneable
    {

        // The analysis bins
        private HistogramBinCollection bins;
        /// <summary>
        /// Kept as a running sum of the bin values; SetTotals, AddTotals, Increment and Clear each
        /// keep it in step.
        /// </summary>
        private double totalValue;
        private NumericalScale scale;

        /// <summary>
        /// Creates a new instance using the specified scale.
        /// </summary>
        public Histogram(NumericalScale scale)
            : base(scale)
        {
            // The scale passed in is used directly, so sharing it ties this histogram's bins to
            // that scale.
            bins = new HistogramBinCollection(this);
            this.scale = scale;
        }

        /// <summary>
        /// Creates a new histogram instance using the specified bounds.
        /// </summary>
        public Histogram(double[] bounds) : this(bounds, SpecialBins.None) { }

        /// <summary>
        /// Creates a new histogram instance using the specified bound and
        /// special bin information.
        /// </summary>
        public Histogram(double[] bounds, SpecialBins specialBins)
            : base(new NumericalScale(bounds, specialBins))
        {
            bins = new HistogramBinCollection(this);
            scale = ((NumericalScale)GetScale(0));
        }

        /// <summary>
        /// Creates a new histogram instance for the specified bounds and
        /// number of bins.
        /// </summary>
        public Histogram(double lowerBound, double upperBound, int numberOfBins, SpecialBins specialBins)
            : base(new NumericalScale(lowerBound, upperBound, Math.Max(0, numberOfBins), specialBins))
        {
            // The check runs after the base constructor; Math.Max keeps a negative count from
            // reaching NumericalScale first.
            if (numberOfBins < 0) ThrowException.ArgumentOutOfRange("numberOfBins");
            bins = new HistogramBinCollection(this);
            scale = ((NumericalScale)GetScale(0));
        }

        /// <summary>
        /// Creates a new histogram instance for the specified bounds and
        /// number of bins.
        /// </summary>
        public Histogram(double lowerBound, double upperBound, int numberOfBins)
            : this(lowerBound, upperBound, numberOfBins, SpecialBins.None)
        { }

        /// <summary>
        /// Creates a new range 1 histogram bounded by the specified integers.
        /// </summary>
        public Histogram(int lowerBound, int upperBound): this(lowerBound, upperBound, upperBound - lowerBound) {}



        /// <summary>
        /// Increments the histogram tabulations for the bins that contain the values in an list.
        /// </summary>
        /// <param name="data">A one-dimensional array containing the data values.</param>
        public void Tabulate(double[] data)
        {
            if (data == null) ThrowException.ArgumentNull("data");
            for (int i = 0; i < data.Length; i++)
            {
                Increment(data[i]);
            }
        }

        /// <summary>
        /// Increments weighted tabulated values for the bins that contain the values in
        /// an list.
        /// </summary>
        /// <param name="data">A one-dimensional array containing the data values.</param>
        /// <param name="weights">A one-dimensional array containing the weights that parallels
        /// the data array.</param>
        public void Tabulate(double[] data, double[] weights)
        {
            if (data == null) ThrowException.ArgumentNull("data");
            if (weights == null) ThrowException.ArgumentNull("weights");
            if (data.Length != weights.Length)
                throw new DimensionMismatchException(
                    DimensionType.Length, "data",
                    DimensionType.Length, "weights");
            for (int i = 0; i < data.Length; i++)
            {
                Increment(data[i], weights[i]);
            }
        }

        /// <summary>
        /// Increments the histogram tabulations for the bins that contain the values in a variable.
        /// </summary>
        /// <param name="variable">A <see cref="NumericalVariable"/> instance containing the data values.</param>
        public void Tabulate(NumericalVariable variable)
        {
            if (variable == null) ThrowException.ArgumentNull("variable");
            for (int i = 0; i < variable.Length; i++)
            {
                Increment(variable[i]);
            }
        }

        /// <summary>
        /// Increments weighted tabulated values for the bins that contain the 
        /// values in a variable.
        /// </summary>
        /// <param name="variable">A <see cref="NumericalVariable"/> instance containing the
        /// data.</param>
        /// <param name="weights">A <see cref="NumericalVariable"/> instance containing the 
        /// weights for the data.</param>
        public void Tabulate(NumericalVariable variable, NumericalVariable weights)
        {
            if (variable == null) ThrowException.ArgumentNull("variable");
            if (weights == null) ThrowException.ArgumentNull("weights");
            if (variable.Length != weights.Length)
                throw new DimensionMismatchException(
                    DimensionType.Length, "variable",
                    DimensionType.Length, "weights");
            for (int i = 0; i < variable.Length; i++)
            {
                Increment(variable[i], weights[i]);
            }
        }

        /// <summary>
        /// Increments the histogram tabulations for the bins that contain the values in a vector.
        /// </summary>
        /// <param name="vector">A <see cref="Vector"/> instance containing the data values.</param>
        public void Tabulate(Vector vector)
        {
            if (vector == null) ThrowException.ArgumentNull("vector");
            for (int i = 0; i < vector.Length; i++)
            {
                Increment(vector[i]);
            }
        }

        /// <summary>
        /// Increments weighted tabulated values for the bins that contain the 
        /// values in a vector.
        /// </summary>
        /// <param name="vector">A <see cref="Vector"/> instance containing the
        /// data.</param>
        /// <param name="weights">A <see cref="Vector"/> instance containing the 
        /// weights for the data.</param>
        public void Tabulate(Vector vector, Vector weights)
        {
            if (vector == null) ThrowException.ArgumentNull("vector");
            if (weights == null) ThrowException.ArgumentNull("weights");
            if (vector.Length != weights.Length)
                throw new DimensionMismatchException(
                    DimensionType.Length, "vector",
                    DimensionType.Length, "weights");
            for (int i = 0; i < vector.Length; i++)
            {
                Increment(vector[i], weights[i]);
            }
        }

        /// <summary>
        /// Gets the sum of the values of the variables tabulated in
        /// all the analysis bins.
        /// </summary>
        public double TotalValue
        {
            get
            {
                return totalValue;
            }
        }

        /// <summary>
        /// Gets the collection of analysis bins.
        /// </summary>
        public HistogramBinCollection Bins
        {
            get { return bins; }
        }

        /// <summary>
        /// Returns the analysis bin corresponding to a specific value.
        /// </summary>
        /// <param name="value">The value for which to find the analysis bin.</param>
        public HistogramBin FindBin(double value)
        {
            // A negative index means the value lies outside every bin, including any special bins.
            int index = ((NumericalScale)GetScale(0)).Map(value);
            if (index < 0) return HistogramBin.Empty;
            return new HistogramBin(this, index);
        }

        /// <summary>
        /// Increments a weighted tabulated value for the analysis bin
        /// that contains the specified value.
        /// </summary>
        public void Increment(double value, double weight)
        {
            // Locate the analysis bin that *value* belongs to
            int target = scale.Map(value);

            // Values outside every bin are dropped silently and do not count toward TotalValue.
            if (target >= 0)
            {
                // Increment the totals
                GetValuesArray()[target] += weight;
                totalValue += weight;
            }
        }

        /// <summary>
        /// Increments the tabulated value for the analysis bin
        /// that contains the specified value.
        /// </summary>
        public void Increment(double value)
        {
            Increment(value, 1.0);
        }

        #region ICloneable Members
        /// <summary>
        /// Creates a copy of the analysis.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }
        #endregion

        /// <summary>
        /// Creates a copy of the analysis.
        /// </summary>
        public Histogram Clone()
        {
            // The shallow copy shares the scale with the source; the values array is copied and
            // the clone gets its own bins object.
            Histogram clone = (Histogram)MemberwiseClone();
            clone.values = (double[])values.Clone();
            clone.bins = new HistogramBinCollection(clone);
            return clone;
        }


        /// <summary>
        /// Copies the total array to a given array starting at the given index.
        /// </summary>
        /// <param name="array">The destination array</param>
        /// <param name="index">The index in the destination array from which to begin copying
        /// data.</param>
        public void CopyTo(double[] array, int index)
        {
            if (array == null) ThrowException.ArgumentNull("array");
            // A negative index is not checked here and fails in Array.Copy.
            if (index + values.Length > array.Length)
                throw new System.ArgumentException(Resources.GetString("cpyNoSpace"));
            Array.Copy(values, 0, array, index, values.Length);
        }

        /// <summary>
        /// Creates a goodness-of-fit test for the histogram data for a hypothetical
        /// distribution with an assumed number of estimated parameters.
        /// </summary>
        /// <param name="distribution">The hypothetical distribution for the population.</param>
        /// <param name="numberOfEstimatedParameters">The number of parameters estimated from
        /// the data for the hypothetical distribution.</param>
        /// <returns>A <see cref="ChiSquareGoodnessOfFitTest"/> object.</returns>
        public ChiSquareGoodnessOfFitTest GetGoodnessOfFitTest(
            Distribution distribution, int numberOfEstimatedParameters)
        {
            return new ChiSquareGoodnessOfFitTest(this, distribution, numberOfEstimatedParameters);
        }

        /// <summary>
        /// Creates a goodness-of-fit test for the histogram data for a hypothetical distribution
        /// described by an expected histogram.
        /// </summary>
        public ChiSquareGoodnessOfFitTest GetGoodnessOfFitTest(Histogram expectedHistogram)
        {
            return new ChiSquareGoodnessOfFitTest(this, expectedHistogram);
        }

        /// <summary>
        /// Returns an array containing the boundaries of the histogram bins.
        /// </summary>
        public double[] GetBounds()
        {
            return ((NumericalScale)GetScale(0)).GetBounds();
        }

        /// <summary>
        /// Returns an array containing the tabulated values in the histogram bins.
        /// </summary>
        public double[] GetTotals()
        {
            // Returns a copy, so changing the result does not change the histogram.
            return (double[])values.Clone();
        }

        /// <summary>
        /// Removes all items from the array.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            // The base class clears the values; the running total has to be reset here to match.
            totalValue = 0;
        }

        /// <summary>
        /// Sets the total for each bin in the histogram from an array.
        /// </summary>
        /// <param name="totals">A one-dimensional array of doubles containing the tabulated totals.</param>
        public void SetTotals(double[] totals)
        {
            if (totals == null) ThrowException.ArgumentNull("totals");
            if (totals.Length != values.Length) 
                throw new DimensionMismatchException(DimensionType.Length, "totals", DimensionType.Length);

            Array.Copy(totals, values, values.Length);
            // The total is recomputed from the new values rather than adjusted, so the old total
            // is discarded.
            totalValue = 0;
            for (int i = 0; i < totals.Length; i++)
            {
                totalValue += values[i];
            }
        }

        /// <summary>
        /// Adds the values in <paramref name="totals"/> to the totals in the histogram, respectively.
        /// </summary>
        /// <param name="totals">The array of totals to add to the histogram values.</param>
        public void AddTotals(double[] totals)
        {
            if (totals == null) ThrowException.ArgumentNull("totals");
            if (totals.Length != values.Length)
                throw new DimensionMismatchException(DimensionType.Length, "totals", DimensionType.Length);
            // Negative totals are accepted, and they lower both the bin values and TotalValue.
            for (int i = 0; i < values.Length; i++)
            {
                values[i] += totals[i];
                totalValue += totals[i];
            }
        }


  }
}
