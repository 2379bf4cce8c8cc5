using System;
using System.Collections.Generic;

namespace Extreme.Mathematics.Curves
{
    /// <summary>
    /// Represents a real-valued function with piecewise support.
    /// </summary>
    public abstract partial class PiecewiseCurve : Curve
    {
        /// <summary>
        /// n0 is the number of grid points, not intervals: x values occupy parameters[0..n0-1], y
        /// values (when present) parameters[n0..2*n0-1], and extra parameters follow.
        /// NumberOfIntervals is n0 - 1.
        /// </summary>
        private int n0; // intervals
        /// <summary>
        /// Index of the interval found by the last IndexOf call, or -1 before any lookup. IndexOf
        /// tries it first so that nearby successive lookups avoid a binary search.
        /// </summary>
        private int lastIndex = -1; // for performance optimization

        /// <summary>
        /// Initializes a new instance of the <see cref="PiecewiseCurve" /> class.
        /// </summary>
        /// <param name="xValues">The x values defining the gridpoints in an
        /// ascending order.</param>
        /// <param name="extra">The extra parameters for the specialized curve class.</param>
        /// <exception cref="System.ArgumentNullException">The <paramref name="xValues"/>
        /// argument is <c>null</c>.</exception>
        /// <exception cref="System.ArgumentException">The <paramref name="xValues"/> are
        /// not given in ascending order.</exception>
        protected PiecewiseCurve(double[] xValues, params double[] extra) :
            base((xValues?.Length ?? 0) + (extra?.Length ?? 0))
        {
            License.Use();
            if (xValues == null) {
                throw new ArgumentNullException("xValues");
            }

            // The base constructor has already sized the parameter vector to hold the x values
            // followed by the extra values, so the copies below only fill it in.
            n0 = xValues.Length;
            for (int i = 0; i < n0; i++) {
                this.parameters[i] = xValues[i];
            }
            // Equal neighbours pass this check; only a strictly decreasing pair is rejected.
            CheckPiecewiseAscending("xValues", this.Parameters, n0);
            // A null extra array leaves no extra parameters to copy.
            if (extra == null) {
                return;
            }
            for (int i = 0; i < extra.Length; i++) {
                this.parameters[i + n0] = extra[i];
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PiecewiseCurve" /> class.
        /// </summary>
        /// <param name="xValues">The x values.</param>
        /// <param name="yValues">The y values.</param>
        /// <param name="extra">The extra parameters for the specialized curve class.</param>
        /// <exception cref="System.ArgumentNullException">The <paramref name="xValues"/> or
        /// <paramref name="yValues"/> arguments is <c>null</c>.</exception>
        /// <exception cref="System.ArgumentException">The lengthx of the <paramref name="xValues"/>
        /// and <paramref name="yValues"/> arrays do not match.</exception>
        /// <exception cref="System.ArgumentException">The <paramref name="xValues" /> are
        /// not given in ascending order.</exception>
        protected PiecewiseCurve(double[] xValues, double[] yValues, params double[] extra) :
            base((xValues?.Length ?? 0) + (yValues?.Length ?? 0) + (extra?.Length ?? 0))
        {
            License.Use();
            if (xValues == null) {
                throw new ArgumentNullException("xValues");
            }
            if (yValues == null) {
                throw new ArgumentNullException("yValues");
            }
            if (xValues.Length != yValues.Length) {
                throw ExceptionHelper.ArrayLengthMismatch("xValues", "yValues");
            }
            this.n0 = xValues.Length;
            Array.Copy(xValues, this.parameters, this.n0);
            CheckPiecewiseAscending("xValues", this.Parameters, this.n0);
            // The y values are copied only after the x values pass the ascending check, so an
            // unordered grid throws before any y value is stored.
            Array.Copy(yValues, 0, this.parameters, this.n0, this.n0);
            // Extra parameters start after both the x and the y blocks, at offset 2 * n0. For 4
            // points they begin at index 8.
            Array.Copy(extra, 0, this.parameters, 2 * this.n0, extra.Length);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PiecewiseCurve" /> class.
        /// </summary>
        /// <param name="dataPoints">The mappings from the input values to the output values.</param>
        /// <param name="extra">The extra parameters for the specialized curve class.</param>
        /// <exception cref="System.ArgumentNullException">The <paramref name="dataPoints"/> is
        /// <c>null</c>.</exception>
        /// <exception cref="System.ArgumentException">The <paramref name="dataPoints" /> are
        /// not given in ascending order.</exception>
        protected PiecewiseCurve(IList<Point> dataPoints, params double[] extra) :
            base(2 * (dataPoints?.Count ?? 0) + (extra?.Length ?? 0))
        {
            License.Use();
            if (dataPoints == null) {
                throw new ArgumentNullException("dataPoints");
            }
            // Each point contributes its X to the first block and its Y to the second, so point i
            // lands at indexes i and i + n0.
            this.n0 = dataPoints.Count;
            for (int i = 0; i < dataPoints.Count; i++) {
                this.parameters[i] = dataPoints[i].X;
                this.parameters[i + this.n0] = dataPoints[i].Y;
            }
            CheckPiecewiseAscending("dataPoints", this.Parameters, this.n0);
            Array.Copy(extra, 0, this.parameters, 2 * this.n0, extra.Length);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PiecewiseCurve" /> class.
        /// </summary>
        /// <param name="dataPoints">The mappings from the input values to the output values.</param>
        /// <param name="extra">The extra parameters for the specialized curve class.</param>
        /// <exception cref="System.ArgumentNullException">The <paramref name="dataPoints"/> or
        /// <paramref name="extra"/> arguments is <c>null</c>.</exception>
        /// <exception cref="System.ArgumentException">The <paramref name="dataPoints" /> are
        /// not given in ascending order.</exception>
        protected PiecewiseCurve(IList<Point> dataPoints, IList<double> extra) :
            base(2 * (dataPoints?.Count ?? 0) + (extra?.Count ?? 0))
        {
            License.Use();
            if (dataPoints == null) {
                throw new ArgumentNullException("dataPoints");
            }
            if (extra == null) {
                throw new ArgumentNullException("extra");
            }

            this.n0 = dataPoints.Count;
            for (int i = 0; i < dataPoints.Count; i++) {
                this.parameters[i] = dataPoints[i].X;
                this.parameters[i + this.n0] = dataPoints[i].Y;
            }
            CheckPiecewiseAscending("dataPoints", this.Parameters, this.n0);
            extra.CopyTo(this.parameters, 2 * this.n0);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PiecewiseCurve" /> class
        /// with the specified gridpoints.
        /// </summary>
        /// <param name="xValues">The gridpoints of the function.</param>
        /// <param name="yValues">The output values of the function.</param>
        /// <param name="extra">The parameters for derived classes.</param>
        /// <exception cref="System.ArgumentNullException">The <paramref name="xValues"/> or
        /// <paramref name="yValues"/> arguments is <c>null</c>.</exception>
        /// <exception cref="System.ArgumentException">The lengthx of the <paramref name="xValues"/>
        /// and <paramref name="yValues"/> arrays do not match.</exception>
        protected PiecewiseCurve(IList<double> xValues, IList<double> yValues,
            params double[] extra) :
            base((xValues?.Count ?? 0) + (yValues?.Count ?? 0) + (extra?.Length ?? 0))
        {
            License.Use();
            if (xValues == null) {
                throw new ArgumentNullException("xValues");
            }
            if (yValues == null) {
                throw new ArgumentNullException("yValues");
            }
            if (xValues.Count != yValues.Count) {
                throw ExceptionHelper.ArrayLengthMismatch("xValues", "yValues");
            }

            this.n0 = xValues.Count;
            // Unlike the array overloads, this one copies extra without a null check, so a null
            // extra would throw here.
            xValues.CopyTo(this.parameters, 0);
            CheckPiecewiseAscending("xValues", this.Parameters, this.n0);
            for (int i = 0; i < this.n0; i++) {
                this.parameters[i + this.n0] = yValues[i];
            }
            for (int i = 0; i < extra.Length; i++) {
                this.parameters[i + 2 * this.n0] = extra[i];
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PiecewiseCurve" /> class
        /// with the specified gridpoints.
        /// </summary>
        /// <param name="xValues">The gridpoints of the function.</param>
        /// <param name="yValues">The output values of the function.</param>
        /// <param name="extra">The parameters for derived classes.</param>
        /// <exception cref="System.ArgumentNullException">The <paramref name="xValues"/> or
        /// <paramref name="yValues"/> arguments is <c>null</c>.</exception>
        /// <exception cref="System.ArgumentException">The lengthx of the <paramref name="xValues"/>
        /// and <paramref name="yValues"/> arrays do not match.</exception>
        protected PiecewiseCurve(IList<double> xValues, IList<double> yValues,
            IList<double> extra) :
            base((xValues?.Count ?? 0) + (yValues?.Count ?? 0) + (extra?.Count ?? 0))
        {
            License.Use();
            if (xValues == null) {
                throw new ArgumentNullException("xValues");
            }
            if (yValues == null) {
                throw new ArgumentNullException("yValues");
            }
            if (xValues.Count != yValues.Count) {
                throw ExceptionHelper.ArrayLengthMismatch("xValues", "yValues");
            }

            this.n0 = xValues.Count;
            xValues.CopyTo(this.parameters, 0);
            CheckPiecewiseAscending("xValues", this.Parameters, this.n0);
            for (int i = 0; i < this.n0; i++) {
                this.parameters[i + this.n0] = yValues[i];
            }
            // A null extra list is treated as having no extra parameters.
            if (extra != null) {
                for (int i = 0; i < extra.Count; i++) {
                    this.parameters[i + 2 * this.n0] = extra[i];
                }
            }
        }

        internal static ArgumentException CreatePiecewiseAscendingException()
        {
            return new ArgumentException(
                FormatMessage("piecewiseXAscending"));
        }

        internal static ArgumentException CreatePiecewiseAscendingException(string parameterName)
        {
            return new ArgumentException(
                string.Format(FormatMessage("piecewiseXAscendingNamed"), parameterName));
        }

        /// <summary>
        /// Despite its name, numberOfIntervals is used as the count of leading entries to check.
        /// Callers pass the number of points, so every adjacent pair among those points is
        /// compared. Equal neighbouring values are allowed.
        /// </summary>
        internal static void CheckPiecewiseAscending(string parameterName, Vector<double> xValues, int numberOfIntervals)
        {
            for (int i = 1; i < numberOfIntervals; i++) {
                if (xValues[i] < xValues[i - 1]) {
                    throw CreatePiecewiseAscendingException(parameterName);
                }
            }
        }

        /// <summary>
        /// Called before a parameter changes. Only x values (indexes below n0) have an ordering
        /// rule. A new x value must lie between its left and right neighbours, with equality
        /// allowed. The first and last points each have only one neighbour to compare against.
        /// </summary>
        protected internal override void OnParameterChanging(int index, double value)
        {
            if (index >= this.n0) {
                return;
            }
            if (index > 0) {
                if (this.Parameters[index - 1] > value) {
                    throw CreatePiecewiseAscendingException();
                }
            }
            if (index < this.n0 - 1) {
                if (this.Parameters[index + 1] < value) {
                    throw CreatePiecewiseAscendingException();
                }
            }
        }

        /// <summary>
        /// Get the x value at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The x value.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="index"/> is out of range.</exception>
        public double GetXValue(int index)
        {
            // Valid indexes run from 0 to NumberOfIntervals inclusive, one per grid point. For 5
            // points that is 0 through 4.
            if (index < 0 || index > this.NumberOfIntervals) {
                throw new ArgumentOutOfRangeException("index");
            }
            return this.Parameters[index];
        }

        /// <summary>
        /// Set the x value at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="newValue">The new x value.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="index"/> is out of range.</exception>
        public void SetXValue(int index, double newValue)
        {
            if (index < 0 || index > this.NumberOfIntervals) {
                throw new ArgumentOutOfRangeException("index");
            }
            // Reject a value that would fall below the left neighbour or above the right
            // neighbour, so the grid stays in ascending order.
            if (index > 0) {
                if (newValue < this.Parameters[index - 1]) {
                    throw CreatePiecewiseAscendingException();
                }
            }
            if (index < this.NumberOfIntervals) {
                if (newValue > this.Parameters[index + 1]) {
                    throw CreatePiecewiseAscendingException();
                }
            }

            this.SetParameter(index, newValue);
        }

        /// <summary>
        /// Gets the data point at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The data point.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="index"/> is out of range.</exception>
        public Point GetDataPoint(int index)
        {
            if (index < 0 || index > this.NumberOfIntervals) {
                throw new ArgumentOutOfRangeException("index");
            }
            // The y value for point index is stored n0 entries after its x value.
            return new Point(this.Parameters[index], this.Parameters[n0 + index]);
        }

        /// <summary>
        /// Setss the data point at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="newValue">The new data point.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="index"/> is out of range.</exception>
        public void SetDataPoint(int index, Point newValue)
        {
            if (index < 0 || index > this.NumberOfIntervals) {
                throw new ArgumentOutOfRangeException("index");
            }
            // Checking the new X against both neighbours before either setter runs means an
            // out-of-order X throws before the y value is changed.
            if (index > 0) {
                if (newValue.X < this.Parameters[index - 1]) {
                    throw CreatePiecewiseAscendingException();
                }
            }
            if (index < this.NumberOfIntervals) {
                if (newValue.X > this.Parameters[index + 1]) {
                    throw CreatePiecewiseAscendingException();
                }
            }

            this.SetXValue(index, newValue.X);
            this.SetYValue(index, newValue.Y);
        }

        /// <summary>
        /// Sets multiple x values.
        /// </summary>
        /// <param name="indexes">The indexes of the x values to be set.</param>
        /// <param name="newValues">The new x values.</param>
        /// <exception cref="System.ArgumentException"><paramref name="indexes"/>
        /// and <paramref name="newValues"/> do not have the same length.</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="indexes"/> or
        /// <paramref name="newValues"/> is <c>null</c>.</exception>
        /// <remarks>
        /// This method allows to update more than one x value at once.
        /// </remarks>
        public void SetXValues(int[] indexes, double[] newValues)
        {
            if (indexes == null) {
                throw new ArgumentNullException("indexes");
            }
            if (newValues == null) {
                throw new ArgumentNullException("newValues");
            }
            if (indexes.Length != newValues.Length) {
                throw ExceptionHelper.ArrayLengthMismatch("indexes", "values");
            }

            for (int i = 0; i < indexes.Length; i++) {
                if (indexes[i] < 0 || indexes[i] > this.NumberOfIntervals) {
                    throw ExceptionHelper.IndexOutOfRange("indexes");
                }
            }

            // The new x values are applied to a copy of the x block and checked together. This
            // allows a batch whose intermediate states would be out of order, such as shifting
            // several neighbouring points, as long as the final grid ascends. If the check throws,
            // the curve is left untouched.
            double[] tmp = new double[this.NumberOfIntervals + 1];
            Array.Copy(this.parameters, tmp, NumberOfIntervals + 1);
            for (int i = 0; i < indexes.Length; i++) {
                // When an index appears more than once, the last value given for it wins.
                tmp[indexes[i]] = newValues[i];
            }

            CheckPiecewiseAscending("newValues", tmp, tmp.Length);
            // Writing to the parameter array directly bypasses the change hook, so no per-element
            // check is run while the values are being written.
            Array.Copy(tmp, this.parameters, NumberOfIntervals + 1);
            if (indexes.Length > 0) {
                // This will trigger sending the appropriate event
                SetParameter(0, this.parameters[0]);
            }
        }

        /// <summary>
        /// Get the y value at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The y value.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="index"/> is out of range.</exception>
        public double GetYValue(int index)
        {
            if (index < 0 || index > this.NumberOfIntervals) {
                throw new ArgumentOutOfRangeException("index");
            }
            return this.Parameters[index + n0];
        }

        /// <summary>
        /// Set the y value at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="value">The new y value.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="index"/> is out of range.</exception>
        public void SetYValue(int index, double value)
        {
            if (index < 0 || index > this.NumberOfIntervals) {
                throw new ArgumentOutOfRangeException("index");
            }
            // Translate the point index into the y block of the parameter array.
            index += this.n0;
            this.SetParameter(index, value);
        }

        /// <summary>
        /// Sets multiple y values.
        /// </summary>
        /// <param name="indexes">The indexes of the y values to be set.</param>
        /// <param name="newValues">The new y values.</param>
        /// <exception cref="System.ArgumentException"><paramref name="indexes"/>
        /// and <paramref name="newValues" /> do not have the same length.</exception>
        /// /// <exception cref="System.ArgumentNullException"><paramref name="indexes"/> or
        /// <paramref name="newValues" /> is <c>null</c>.</exception>
        /// <remarks>
        /// This method allows to update more than one y value at once.
        /// </remarks>
        public void SetYValues(int[] indexes, double[] newValues)
        {
            if (indexes == null) {
                throw new ArgumentNullException("indexes");
            }
            if (newValues == null) {
                throw new ArgumentNullException("newValues");
            }

            if (indexes.Length != newValues.Length) {
                throw ExceptionHelper.ArrayLengthMismatch("indexes", "newValues");
            }

            for (int i = 0; i < indexes.Length; i++) {
                if (indexes[i] < 0 || indexes[i] > this.NumberOfIntervals) {
                    throw ExceptionHelper.IndexOutOfRange("indexes");
                }
            }

            for (int i = 0; i < indexes.Length; i++) {
                SetParameter(indexes[i] + n0, newValues[i]);
            }
        }

        /// <summary>
        /// Sets multiple data points.
        /// </summary>
        /// <param name="indexes">The indexes of the data points to be set.</param>
        /// <param name="newValues">The new data points.</param>
        /// <exception cref="System.ArgumentException"><paramref name="indexes"/>
        /// and <paramref name="newValues" /> do not have the same length.</exception>
        /// /// <exception cref="System.ArgumentNullException"><paramref name="indexes"/> or
        /// <paramref name="newValues" /> is <c>null</c>.</exception>
        /// <remarks>
        /// This method allows to update more than one data point at once.
        /// </remarks>
        public void SetDataPoints(int[] indexes, Point[] newValues)
        {
            if (indexes == null) {
                throw new ArgumentNullException("indexes");
            }
            if (newValues == null) {
                throw new ArgumentNullException("newValues");
            }
            if (indexes.Length != newValues.Length) {
                throw ExceptionHelper.ArrayLengthMismatch("indexes", "values");
            }

            // An empty batch returns early, so no change is signalled.
            if (indexes.Length == 0) {
                // We are done!
                return;
            }

            double[] tmp = new double[this.NumberOfIntervals + 1];
            Array.Copy(this.parameters, tmp, NumberOfIntervals + 1);
            for (int i = 0; i < indexes.Length; i++) {
                int index = indexes[i];
                // The index range is checked while the copy is being filled. A bad index therefore
                // throws before anything in the curve itself is modified.
                if (index < 0 || index > this.NumberOfIntervals) {
                    throw new ArgumentException(
                        "One of the elements of 'indexes' is out of range.");
                }
                tmp[index] = newValues[i].X;
            }

            CheckPiecewiseAscending("newValues", tmp, tmp.Length);

            Array.Copy(tmp, this.parameters, NumberOfIntervals + 1);
            for (int i = 0; i < indexes.Length; i++) {
                int index = indexes[i];
                // The y values are written straight into the array, so the change hook does not
                // run for each one.
                parameters[index + n0] = newValues[i].Y;
            }

            // This will trigger sending the appropriate event
            SetParameter(0, this.parameters[0]);
        }

        /// <summary>
        /// Find the index of the left boundary point of the containing interval.
        /// </summary>
        /// <param name="x">The independent variable.</param>
        /// <returns>The index.</returns>
        public int IndexOf(double x)
        {
            // Values left of the first grid point return -1. Values at or right of the last point
            // return NumberOfIntervals, which is one past the last interval index. Callers must
            // allow for both.
            if (x < this.Parameters[0]) {
                return -1;
            }
            if (x >= this.Parameters[n0 - 1]) {
                return NumberOfIntervals;
            }

            // Try the index of the last hit first
            int i = lastIndex;
            // The cached index is reused only when x is at or to the right of that interval's left
            // point. The scan then walks right and stops on the last point that is <= x. Because
            // of this, equal grid points resolve to the last of the run. For grid {0,1,2,3},
            // lastIndex 1 and x 2.5 gives 2.
            if (i >= 0 && this.Parameters[i] <= x) {
                i++;
                // Look in the preceeding and the next interval here.
                // If this fails we do a binary search.
                while (i < n0 - 1 && this.Parameters[i] <= x) {
                    i++;
                }
                i--;
                lastIndex = i;
                return i;
            }
            else {
                // No luck with the previous last hit.
                // Do a binary search.
                int b = 0;
                // Binary search keeps Parameters[b] <= x < Parameters[e]. It begins with b = 0 and
                // e = the last point, which the range checks above guarantee.
                int e = n0 - 1;
                while (e - b > 1) {
                    int m = (b + e) / 2;
                    if (this.Parameters[m] <= x) {
                        b = m;
                    }
                    else {
                        e = m;
                    }
                    // It could be that we have equal points.
                    // We want the last occurrence of an equal pair.
                    if (this.Parameters[b] >= x) {
                        double tmp = this.Parameters[b];
                        while (this.Parameters[++b] == tmp) ;
                        i = b - 1;
                        return i;
                    }
                }
                // This path does not update lastIndex, so only a hit from the cached path
                // refreshes the cache.
                i = b;
                return i;
            }
        }

        /// <summary>
        /// Integrates the curve defined by the piecewise function numerically in the specified
        /// interval.
        /// </summary>
        /// <param name="index">The zero-based interval index.</param>
        /// <param name="lowerBound">The lower bound of integration.</param>
        /// <param name="upperBound">The upper bound of integration.</param>
        /// <returns>The value of the integral.</returns>
        protected virtual double IntegrateOnInterval(int index, double lowerBound, double upperBound)
        {
            // The default falls back to the general integral on the base curve and ignores index.
            // Derived curves can override it to use each piece's closed form.
            return base.Integral(lowerBound, upperBound);
        }

        /// <summary>
        /// Integrates the curve defined by the piecewise function numerically over
        /// an interval.
        /// </summary>
        /// <param name="index">The index of the interval to be integrated over.</param>
        /// <returns>The value of the integral.</returns>
        protected virtual double IntegrateOnInterval(int index)
        {
            return this.IntegrateOnInterval(index, this.Parameters[index], this.Parameters[index + 1]);
        }

        /// <inheritdoc/>
        public override double Integral(double lowerBound, double upperBound)
        {
            double r = 0;
            bool negativeSign = false;

            // We want the upper bound to be greater than the lower bound.
            // If this is not the case, we exchange those bounds and remember
            // to negate the result.
            if (lowerBound > upperBound) {
                double tmp = lowerBound;
                lowerBound = upperBound;
                upperBound = tmp;
                negativeSign = true;
            }

            int lowerIndex = this.IndexOf(lowerBound);
            int upperIndex = this.IndexOf(upperBound);
            // Both bounds in the same interval need a single partial integration. Otherwise the
            // first piece runs from lowerBound to the next grid point, whole intervals follow, and
            // the last piece runs from its left grid point to upperBound.
            if (lowerIndex == upperIndex) {
                r = this.IntegrateOnInterval(lowerIndex, lowerBound, upperBound);
            }
            else {
                // If lowerBound lies left of the grid, lowerIndex is -1 and the first piece ends
                // at Parameters[0]. If upperBound lies past the grid, the last piece uses the
                // interval index NumberOfIntervals.
                r = this.IntegrateOnInterval(lowerIndex, lowerBound, this.Parameters[lowerIndex + 1]);
                while ((++lowerIndex) < upperIndex) {
                    r += this.IntegrateOnInterval(lowerIndex);
                }
                r += this.IntegrateOnInterval(lowerIndex, this.Parameters[lowerIndex], upperBound);
            }

            // Swapping the bounds above flips the sign of the integral, so it is restored here.
            // Integral(3, 1) equals -Integral(1, 3).
            return (negativeSign) ? -r : r;
        }

        public int NumberOfIntervals {
            get { return n0 - 1; }
        }
    }
}
