using System;
using Extreme.Mathematics.Calculus;

namespace Extreme.Mathematics
{
    public static partial class FunctionMath
    {
        #region Jacobian matrix

        /// <summary>
        /// Returns a function that given a vector and a matrix computes
        /// an approximation to the Jacobian matrix of a fouction.
        /// </summary>
        /// <param name="function">
        /// A function that translate an m-dimensional vector into an n-dimensional one.
        /// </param>
        /// <returns>
        /// A function that takes an m-dimensional vector point and a n by m matrix and
        /// computes an approximation to the Jacobian matrix of the specified
        /// function at the specified point. The result is stored in the input matrix.
        /// </returns>
        public static Func<Vector<double>, Matrix<double>, Matrix<double>> GetNumericalJacobian(
            this Func<Vector<double>, Vector<double>, Vector<double>> function)
        {
            // Defaults to forward differences, which need one extra evaluation per column.
            return function.GetNumericalJacobian(DifferencesDirection.Forward);
        }

        /// <summary>
        /// Returns a function that given a vector and a matrix computes
        /// an approximation to the Jacobian matrix of a fouction.
        /// </summary>
        /// <param name="function">
        /// A function that translate an m-dimensional vector into an n-dimensional one.
        /// </param>
        /// <param name="differencingMethod">
        /// The method for computing the differences, i.e. forward or central.
        /// </param>
        /// <returns>
        /// A function that takes an m-dimensional vector point and a n by m matrix and
        /// computes an approximation to the Jacobian matrix of the specified
        /// function at the specified point. The result is stored in the input matrix.
        /// </returns>
        public static Func<Vector<double>, Matrix<double>, Matrix<double>> GetNumericalJacobian(
            this Func<Vector<double>, Vector<double>, Vector<double>> function, DifferencesDirection differencingMethod)
        {
            // Work vector for the perturbed argument; created on first call and reused by every
            // later call of the returned delegate, so that delegate is not safe to use from
            // several threads at once.
            Vector<double> arg1 = null;
            // Holds f(x); allocated lazily and then reused, which ties the delegate to one output
            // length.
            Vector<double> arg0 = null;
            // Each case returns its own closure sharing arg0 and arg1; there is no cross-call
            // state beyond these buffers.
            switch (differencingMethod)
            {
                // Forward differences evaluate at x and at x + h in each coordinate: n + 1
                // evaluations for n variables.
                case DifferencesDirection.Forward:
                    // The jacobian argument may be null; a new matrix is then created and
                    // returned.
                    return (x1, jacobian) =>
                    {
                        // Create temporary vectors if necessary
                        if (arg1 == null)
                        {
                            // Sized from the first x; later calls must use points of the same
                            // length.
                            arg1 = Vector.Create<double>(x1.Length);
                        }
                        // When jacobian is null, arg0 stays null and the function is expected to
                        // allocate its own result.
                        if (arg0 == null && jacobian != null)
                        {
                            // The output length is taken from the row count of the supplied
                            // Jacobian.
                            arg0 = Vector.Create<double>(jacobian.RowCount);
                        }
                        // A copy lets one coordinate be perturbed at a time without changing the
                        // caller's x.
                        x1.CopyTo(arg1);
                        // The return value is kept, so a function that allocates its result still
                        // fills arg0.
                        arg0 = function(arg1, arg0);
                        if (jacobian == null)
                        {
                            // Rows follow the function's output length and columns the input
                            // length.
                            jacobian = Matrix.Create<double>(arg0.Length, x1.Length);
                        }
                        // j is the column index, which is also the coordinate being perturbed.
                        int j = 0;
                        // Each column is filled in place, so the function's output goes straight
                        // into the matrix.
                        foreach (var column in jacobian.Columns)
                        {
                            // The unperturbed value is read from x1, not arg1, so it is exact even
                            // though arg1 is modified.
                            double x0 = x1[j];
                            // A relative step for large values and an absolute step for values up
                            // to 1. Example: x0 = 1000 gives h ≈ 1.49e-5.
                            double stepSize = 1.4901161193847656e-8 * Math.Max(1.0, Math.Abs(x0));
                            // This step is at least 1.49e-8, so this branch is never taken.
                            if (stepSize == 0.0)
                                stepSize = 1.4901161193847656e-8;

                            // Writes the probe point into the work vector.
                            arg1[j] = x0 + stepSize;
                            // Uses the step actually representable in floating point, so rounding
                            // of x0 + h does not bias the quotient.
                            stepSize = arg1[j] - x0;

                            // The perturbed output is written straight into the Jacobian column.
                            function(arg1, column);
                            // Restored before the next column so only one coordinate is ever
                            // perturbed.
                            arg1[j] = x0;

                            // Turns the column into (f(x + h) - f(x)) / h.
                            column.SubtractInPlace(arg0).MultiplyInPlace(1.0 / stepSize);
                            // Keeps j in step with the column enumeration.
                            j++;
                        }
                        return jacobian;
                    };
                // Backward differences use x - h; the same n + 1 evaluation count as forward.
                case DifferencesDirection.Backward:
                    // The jacobian argument may be null; a matrix is then created.
                    return (x1, jacobian) =>
                    {
                        // Create temporary vectors if necessary
                        if (arg1 == null)
                        {
                            // Sized from the first x passed in.
                            arg1 = Vector.Create<double>(x1.Length);
                        }
                        // When jacobian is null, the function must allocate its own result.
                        if (arg0 == null && jacobian != null)
                        {
                            // Output length comes from the supplied Jacobian.
                            arg0 = Vector.Create<double>(jacobian.RowCount);
                        }
                        // Copying protects the caller's x from the perturbations below.
                        x1.CopyTo(arg1);
                        // f(x) is computed once and reused for every column.
                        arg0 = function(arg1, arg0);
                        if (jacobian == null)
                        {
                            // Rows are outputs and columns are inputs.
                            jacobian = Matrix.Create<double>(arg0.Length, x1.Length);
                        }
                        // j follows the column enumeration.
                        int j = 0;
                        foreach (var column in jacobian.Columns)
                        {
                            // Read from x1 so the restore below writes back the exact value.
                            double x0 = x1[j];
                            // Relative step for |x0| > 1, absolute 1.49e-8 otherwise.
                            double stepSize = 1.4901161193847656e-8 * Math.Max(1.0, Math.Abs(x0));
                            // The step is at least 1.49e-8, so this branch never runs.
                            if (stepSize == 0.0)
                                stepSize = 1.4901161193847656e-8;

                            // Probe below the current value.
                            arg1[j] = x0 - stepSize;
                            // This difference is negative, so dividing f(x - h) - f(x) by it gives
                            // the right sign.
                            stepSize = arg1[j] - x0;

                            // f(x - h) goes straight into the column.
                            function(arg1, column);
                            // Restores the coordinate before the next column.
                            arg1[j] = x0;

                            // Gives (f(x - h) - f(x)) / (-h).
                            column.SubtractInPlace(arg0).MultiplyInPlace(1.0 / stepSize);
                            // Advances with the column enumeration.
                            j++;
                        }
                        return jacobian;
                    };
                // Central differences use 2n evaluations, plus one more only when jacobian is
                // null.
                case DifferencesDirection.Central:
                    // The jacobian argument may be null; the extra evaluation then only sizes the
                    // matrix.
                    return (x1, jacobian) =>
                    {
                        // Create temporary vectors if necessary
                        if (arg1 == null)
                        {
                            // Sized from the first x.
                            arg1 = Vector.Create<double>(x1.Length);
                        }
                        // Output length comes from the supplied Jacobian.
                        if (arg0 == null && jacobian != null)
                        {
                            // arg0 is reused below for f(x - h) in each column.
                            arg0 = Vector.Create<double>(jacobian.RowCount);
                        }
                        // Copy so perturbations do not reach the caller's x.
                        x1.CopyTo(arg1);
                        // f(x) is not needed for central differences; it is evaluated here only to
                        // learn the output size.
                        if (jacobian == null)
                        {
                            // Evaluated once to size the new Jacobian.
                            arg0 = function(arg1, arg0);
                            // Rows are outputs and columns are inputs.
                            jacobian = Matrix.Create<double>(arg0.Length, x1.Length);
                        }
                        // j follows the column enumeration.
                        int j = 0;
                        foreach (var column in jacobian.Columns)
                        {
                            // Read from x1 so the restore is exact.
                            double x0 = x1[j];
                            // Relative step for |x0| > 1, absolute 1.49e-8 otherwise.
                            double stepSize = 1.4901161193847656e-8 * Math.Max(1.0, Math.Abs(x0));
                            // The step is at least 1.49e-8, so this branch never runs.
                            if (stepSize == 0.0)
                                stepSize = 1.4901161193847656e-8;

                            // Lower probe point.
                            arg1[j] = x0 - stepSize;
                            // The representable distance below x0 is reused above, so both probes
                            // use the same h.
                            stepSize = x0 - arg1[j];
                            // f(x - h) overwrites arg0; f(x) is not kept.
                            arg0 = function(arg1, arg0);

                            // Upper probe point at the same distance as the lower one.
                            arg1[j] = x0 + stepSize;

                            // f(x + h) goes straight into the column.
                            function(arg1, column);
                            // Restores the coordinate before the next column.
                            arg1[j] = x0;

                            // Gives (f(x + h) - f(x - h)) / (2h).
                            column.SubtractInPlace(arg0).MultiplyInPlace(0.5 / stepSize);
                            // Advances with the column enumeration.
                            j++;
                        }
                        return jacobian;
                    };
            }
            // Reached for any direction value outside the three cases.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Returns a function that given a vector and a matrix computes
        /// an approximation to the Jacobian matrix of a fouction.
        /// </summary>
        /// <param name="function">
        /// A function that translate an m-dimensional vector into an n-dimensional one.
        /// </param>
        /// <param name="differencingMethod">
        /// The method for computing the differences, i.e. forward or central.
        /// </param>
        /// <param name="scale">
        /// A vector that has elements for each dimension of the vector of the target function, representing
        /// the scale of its unit.
        /// </param>
        /// <returns>
        /// A function that takes an m-dimensional vector point and a n by m matrix and
        /// computes an approximation to the Jacobian matrix of the specified
        /// function at the specified point. The result is stored in the input matrix.
        /// </returns>
        public static Func<Vector<double>, Matrix<double>, Matrix<double>> GetNumericalJacobian(
            this Func<Vector<double>, Vector<double>, Vector<double>> function, 
            DifferencesDirection differencingMethod, Vector<double> scale)
        {
            // With no scale given, every coordinate uses a scale of 1.
            if (scale == null)
            {
                // Uses the unscaled step rule.
                return function.GetNumericalJacobian(differencingMethod);
            }
            // Same lazily created work vectors as the unscaled version, shared by all calls of the
            // returned delegate.
            Vector<double> arg1 = null;
            // Holds f(x) and is reused across calls.
            Vector<double> arg0 = null;
            // Each direction returns its own closure.
            switch (differencingMethod)
            {
                // Forward differences with a step multiplied by scale[j].
                case DifferencesDirection.Forward:
                    // A null jacobian makes the closure allocate one.
                    return (x1, jacobian) =>
                    {
                        // Create a temporary matrix if necessary
                        if (arg1 == null)
                        {
                            // Sized from the first x.
                            arg1 = Vector.Create<double>(x1.Length);
                        }
                        // When jacobian is null the function allocates its own result.
                        if (arg0 == null && jacobian != null)
                        {
                            // Output length comes from the supplied Jacobian.
                            arg0 = Vector.Create<double>(jacobian.RowCount);
                        }
                        // Copies x1 into arg1; the returned reference is not used afterwards.
                        Vector<double> x = x1.CopyTo(arg1);
                        // f(x) is computed once for all columns.
                        arg0 = function(arg1, arg0);
                        if (jacobian == null)
                        {
                            // Rows are outputs and columns are inputs.
                            jacobian = Matrix.Create<double>(arg0.Length, x1.Length);
                        }
                        // j follows the column enumeration.
                        int j = 0;
                        foreach (var column in jacobian.Columns)
                        {
                            // Read from x1 so the restore is exact.
                            double x0 = x1[j];
                            // Example: x0 = 2 with scale 10 gives h ≈ 2.98e-7. A negative scale
                            // reverses the probe direction, and a zero scale gives a zero step.
                            double stepSize =  
                                1.4901161193847656e-8
                                * Math.Max(1.0, Math.Abs(x0))
                                * scale[j];
                            // Reached only when scale[j] is zero, and then the fallback is zero
                            // too.
                            if (stepSize == 0.0)
                                stepSize = 1.4901161193847656e-8 * scale[j];

                            // Probe point along the scaled step.
                            arg1[j] = x0 + stepSize;
                            // The representable step is used, so rounding of x0 + h does not bias
                            // the quotient.
                            stepSize = arg1[j] - x0;

                            // The perturbed output is written into the column.
                            function(arg1, column);
                            // Restores the coordinate before the next column.
                            arg1[j] = x0;

                            // Gives (f(x + h) - f(x)) / h.
                            column.SubtractInPlace(arg0).MultiplyInPlace(1.0 / stepSize);

                            // Advances with the column enumeration.
                            j++;
                        }
                        return jacobian;
                    };
                // Backward differences with a scaled step.
                case DifferencesDirection.Backward:
                    // A null jacobian makes the closure allocate one.
                    return (x1, jacobian) =>
                    {
                        // Create a temporary matrix if necessary
                        if (arg1 == null)
                        {
                            // Sized from the first x.
                            arg1 = Vector.Create<double>(x1.Length);
                        }
                        // When jacobian is null the function allocates its own result.
                        if (arg0 == null && jacobian != null)
                        {
                            // Output length comes from the supplied Jacobian.
                            arg0 = Vector.Create<double>(jacobian.RowCount);
                        }
                        // Copies x1 into arg1; the returned reference is unused.
                        Vector<double> x = x1.CopyTo(arg1);
                        // f(x) is computed once for all columns.
                        arg0 = function(arg1, arg0);
                        if (jacobian == null)
                        {
                            // Rows are outputs and columns are inputs.
                            jacobian = Matrix.Create<double>(arg0.Length, x1.Length);
                        }
                        // j follows the column enumeration.
                        int j = 0;
                        foreach (var column in jacobian.Columns)
                        {
                            // Read from x1 so the restore is exact.
                            double x0 = x1[j];
                            // The step is scaled per coordinate.
                            double stepSize =  
                                1.4901161193847656e-8
                                * Math.Max(1.0, Math.Abs(x0))
                                *scale[j];
                            // Reached only when scale[j] is zero.
                            if (stepSize == 0.0)
                                stepSize = 1.4901161193847656e-8 * scale[j];

                            // Lower probe point.
                            arg1[j] = x0 - stepSize;
                            // Negative representable step, so the quotient keeps the right sign.
                            stepSize = arg1[j] - x0;

                            // f(x - h) goes into the column.
                            function(arg1, column);
                            // Restores the coordinate.
                            arg1[j] = x0;

                            // Gives (f(x - h) - f(x)) / (-h).
                            column.SubtractInPlace(arg0).MultiplyInPlace(1.0 / stepSize);
                            // Advances with the column enumeration.
                            j++;
                        }
                        return jacobian;
                    };
                // Central differences with scaled steps.
                case DifferencesDirection.Central:
                    // A null jacobian makes the closure allocate one.
                    return (x1, jacobian) =>
                    {
                        // Create a temporary matrix if necessary
                        if (arg1 == null)
                        {
                            // Sized from the first x.
                            arg1 = Vector.Create<double>(x1.Length);
                        }
                        // Output length comes from the supplied Jacobian.
                        if (arg0 == null && jacobian != null)
                        {
                            // arg0 is reused for f(x - h).
                            arg0 = Vector.Create<double>(jacobian.RowCount);
                        }
                        // Copies x1 into arg1; the returned reference is unused.
                        Vector<double> x = x1.CopyTo(arg1);
                        // f(x) is evaluated only to size a new Jacobian.
                        if (jacobian == null)
                        {
                            // Used to learn the output length.
                            arg0 = function(arg1, arg0);
                            // Rows are outputs and columns are inputs.
                            jacobian = Matrix.Create<double>(arg0.Length, x1.Length);
                        }
                        // j follows the column enumeration.
                        int j = 0;
                        foreach (var column in jacobian.Columns)
                        {
                            // Read from x1 so the restore is exact.
                            double x0 = x1[j];
                            // The step is scaled per coordinate.
                            double stepSize =  
                                1.4901161193847656e-8
                                * Math.Max(1.0, Math.Abs(x0))
                                * scale[j];
                            // Reached only when scale[j] is zero.
                            if (stepSize == 0.0)
                                stepSize = 1.4901161193847656e-8 * scale[j];

                            // Lower probe point.
                            arg1[j] = x0 - stepSize;
                            // The representable distance below x0 is reused for the upper probe.
                            stepSize = x0 - arg1[j];
                            // f(x - h) is stored in arg0.
                            arg0 = function(arg1, arg0);

                            // Upper probe at the same distance.
                            arg1[j] = x0 + stepSize;

                            // f(x + h) goes into the column.
                            function(arg1, column);
                            // Restores the coordinate.
                            arg1[j] = x0;

                            // Gives (f(x + h) - f(x - h)) / (2h).
                            column.SubtractInPlace(arg0).MultiplyInPlace(0.5 / stepSize);
                            // Advances with the column enumeration.
                            j++;
                        }
                        return jacobian;
                    };
            }
            // Reached for any direction value outside the three cases.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Returns a function that given a vector and a matrix computes
        /// an approximation to the Jacobian matrix of a fouction.
        /// </summary>
        /// <param name="function">
        /// A function that translate an m-dimensional vector into an n-dimensional one.
        /// </param>
        /// <param name="differencingMethod">
        /// The method for computing the differences, i.e. forward or central.
        /// </param>
        /// <param name="lowerBounds">
        /// A vector that specifies a lower limit for each variable. The order of the bounds must
        /// match the order of the variables.
        /// </param>
        /// <param name="upperBounds">
        /// A vector that specifies a lower limit for each variable. The order of the bounds must
        /// match the order of the variables.
        /// </param>
        /// <returns>
        /// A function that takes an m-dimensional vector point and a n by m matrix and
        /// computes an approximation to the Jacobian matrix of the specified
        /// function at the specified point. The result is stored in the input matrix.
        /// </returns>
        public static Func<Vector<double>, Matrix<double>, Matrix<double>> GetNumericalJacobian(
            this Func<Vector<double>, Vector<double>, Vector<double>> function,
            DifferencesDirection differencingMethod, Vector<double> lowerBounds, Vector<double> upperBounds)
        {
            // Without bounds this is the plain unbounded Jacobian.
            if (lowerBounds == null && upperBounds == null)
            {
                return function.GetNumericalJacobian(differencingMethod);
            }
            // Forward steps only move up, so only the upper bounds matter.
            if (differencingMethod == DifferencesDirection.Forward && upperBounds == null)
            {
                    return function.GetNumericalJacobian(differencingMethod);
            }
            // Backward steps only move down, so only the lower bounds matter.
            if (differencingMethod == DifferencesDirection.Backward && lowerBounds == null)
            {
                    return function.GetNumericalJacobian(differencingMethod);
            }

            // Work vector for probe points, shared by every call of the returned delegate.
            Vector<double> arg1 = null;
            // Holds f(x) for one-sided cases and f(x - h) in the central case.
            Vector<double> arg0 = null;
            // In the central case, holds f(x) for columns that fall back to a one-sided
            // difference.
            Vector<double> arg2 = null;
            // Each direction returns its own closure.
            switch (differencingMethod)
            {
                // Forward differences that switch to a backward step where x + h would pass the
                // upper bound.
                case DifferencesDirection.Forward:
                    // A null jacobian makes the closure allocate one.
                    return (x1, jacobian) =>
                    {
                        // Create a temporary matrix if necessary
                        if (arg1 == null)
                        {
                            // Sized from the first x.
                            arg1 = Vector.Create<double>(x1.Length);
                        }
                        // When jacobian is null the function allocates its own result.
                        if (arg0 == null && jacobian != null)
                        {
                            // Output length comes from the supplied Jacobian.
                            arg0 = Vector.Create<double>(jacobian.RowCount);
                        }
                        // Copies x1 into arg1; the returned reference is unused.
                        Vector<double> x = x1.CopyTo(arg1);
                        // f(x) is shared by all columns, whichever side each column steps to.
                        arg0 = function(arg1, arg0);
                        if (jacobian == null)
                        {
                            // Rows are outputs and columns are inputs.
                            jacobian = Matrix.Create<double>(arg0.Length, x1.Length);
                        }
                        // j follows the column enumeration.
                        int j = 0;
                        foreach (var column in jacobian.Columns)
                        {
                            // Read from x1 so the restore is exact.
                            double x0 = x1[j];
                            // No zero-step guard is needed: this step is at least 1.49e-8.
                            double stepSize = 1.4901161193847656e-8 * Math.Max(1.0, Math.Abs(x0));
                            // A step that would pass the upper bound is taken downward instead, so
                            // the function is not evaluated above that bound; x - h may still fall
                            // below a lower bound.
                            if (x0 + stepSize > upperBounds[j])
                            {
                                // Downward probe when the upper side is blocked.
                                arg1[j] = x0 - stepSize;
                                // Negative step, so the same formula gives a backward difference.
                                stepSize = arg1[j] - x0;

                                // f(x - h) goes into the column.
                                function(arg1, column);
                                // Restores the coordinate.
                                arg1[j] = x0;

                                // Gives (f(x - h) - f(x)) / (-h).
                                column.SubtractInPlace(arg0).MultiplyInPlace(1.0/stepSize);
                            }
                            else
                            {

                                // Normal upward probe.
                                arg1[j] = x0 + stepSize;
                                // Uses the representable step.
                                stepSize = arg1[j] - x0;
                                // f(x + h) goes into the column.
                                function(arg1, column);

                                // Revert to original value, so we're sure we're not going to have a memory error.

                                arg1[j] = x0;
                                // Gives (f(x + h) - f(x)) / h.
                                column.SubtractInPlace(arg0).MultiplyInPlace(1.0/stepSize);
                            }
                            // Advances with the column enumeration.
                            j++;
                        }
                        return jacobian;
                    };
                // Backward differences that switch to a forward step where x - h would pass the
                // lower bound.
                case DifferencesDirection.Backward:
                    // A null jacobian makes the closure allocate one.
                    return (x1, jacobian) =>
                    {
                        // Create a temporary matrix if necessary
                        if (arg1 == null)
                        {
                            // Sized from the first x.
                            arg1 = Vector.Create<double>(x1.Length);
                        }
                        // When jacobian is null the function allocates its own result.
                        if (arg0 == null && jacobian != null)
                        {
                            // Output length comes from the supplied Jacobian.
                            arg0 = Vector.Create<double>(jacobian.RowCount);
                        }
                        // Copies x1 into arg1; the returned reference is unused.
                        Vector<double> x = x1.CopyTo(arg1);
                        // f(x) is shared by all columns.
                        arg0 = function(arg1, arg0);
                        if (jacobian == null)
                        {
                            // Rows are outputs and columns are inputs.
                            jacobian = Matrix.Create<double>(arg0.Length, x1.Length);
                        }
                        // j follows the column enumeration.
                        int j = 0;
                        foreach (var column in jacobian.Columns)
                        {
                            // Read from x1 so the restore is exact.
                            double x0 = x1[j];
                            // At least 1.49e-8, so no zero-step guard is needed.
                            double stepSize = 1.4901161193847656e-8 * Math.Max(1.0, Math.Abs(x0));

                            // A step below the lower bound is taken upward instead; upperBounds is
                            // not consulted here.
                            if (x0 - stepSize < lowerBounds[j])
                            {
                                // Upward probe when the lower side is blocked.
                                arg1[j] = x0 + stepSize;
                                // Representable positive step.
                                stepSize = arg1[j] - x0;

                                // f(x + h) goes into the column.
                                function(arg1, column);
                                // Restores the coordinate.
                                arg1[j] = x0;

                                // Gives the forward quotient.
                                column.SubtractInPlace(arg0).MultiplyInPlace(1.0/stepSize);
                            }
                            else
                            {
                                // Normal downward probe.
                                arg1[j] = x0 - stepSize;
                                // Negative representable step.
                                stepSize = arg1[j] - x0;

                                // f(x - h) goes into the column.
                                function(arg1, column);
                                // Revert to original value, so we're sure we're not going to have a memory error.
                                arg1[j] = x0;
                                // Gives (f(x - h) - f(x)) / (-h).
                                column.SubtractInPlace(arg0).MultiplyInPlace(1.0/stepSize);
                            }
                            // Advances with the column enumeration.
                            j++;
                        }
                        return jacobian;
                    };
                // Central differences, dropping to a one-sided difference for a coordinate whose
                // probes would cross a bound.
                case DifferencesDirection.Central:
                    // A null jacobian makes the closure allocate one.
                    return (x1, jacobian) =>
                    {
                        // Create a temporary matrix if necessary
                        if (arg1 == null)
                        {
                            // Sized from the first x.
                            arg1 = Vector.Create<double>(x1.Length);
                        }
                        // Output length comes from the supplied Jacobian.
                        if (arg0 == null && jacobian != null)
                        {
                            // arg0 is reused for f(x - h) in fully central columns.
                            arg0 = Vector.Create<double>(jacobian.RowCount);
                        }
                        // Copies x1 into arg1; the returned reference is unused.
                        Vector<double> x = x1.CopyTo(arg1);
                        // f(x) is computed at most once per call, and only if some column needs
                        // it.
                        bool haveCenterValue = false;
                        // With a null jacobian, f(x) is needed anyway to size the matrix, so it is
                        // kept for one-sided columns.
                        if (jacobian == null)
                        {
                            // arg2 is reused across calls, which fixes the output length after the
                            // first call.
                            arg2 = function(arg1, arg2);
                            // Marks f(x) as available for this call.
                            haveCenterValue = true;
                            // Rows are outputs and columns are inputs.
                            jacobian = Matrix.Create<double>(arg2.Length, x1.Length);
                        }
                        // j follows the column enumeration.
                        int j = 0;
                        foreach (Vector<double> column in jacobian.Columns)
                        {
                            // Read from x1 so the restore is exact.
                            double x0 = x1[j];
                            // At least 1.49e-8, so no zero-step guard is needed.
                            double stepSize = 1.4901161193847656e-8 * Math.Max(1.0, Math.Abs(x0));

                            // Either bounds vector may be null here; a null vector means that side
                            // is unbounded.
                            if (lowerBounds != null && x0 - stepSize < lowerBounds[j])
                            {
                                // Both sides are blocked: the interval is narrower than one step
                                // either way.
                                if (upperBounds != null && x0 + stepSize > upperBounds[j])
                                {
                                    // The column is set to zero rather than probing outside the
                                    // bounds.
                                    column.SetValue(0);
                                    // Advances j, since continue skips the increment at the end of
                                    // the loop.
                                    j++;
                                    continue;
                                }
                                // Only the upper side is open, so a forward difference is used.
                                arg1[j] = x0 + stepSize;
                                // Representable positive step.
                                stepSize = arg1[j] - x0;
                                // f(x + h) goes into the column.
                                function(arg1, column);
                                // Restored before f(x) is evaluated, so arg1 is the exact point
                                // again.
                                arg1[j] = x0;
                                // f(x) is computed on the first one-sided column only and reused
                                // by later ones.
                                if (!haveCenterValue)
                                {
                                    // arg1 equals x here, so this is f(x).
                                    arg2 = function(arg1, arg2);
                                    // Marks f(x) as available for the remaining columns.
                                    haveCenterValue = true;
                                }

                                // Gives (f(x + h) - f(x)) / h.
                                column.SubtractInPlace(arg2).MultiplyInPlace(1.0 / stepSize);
                                // Advances j before continue skips the central code.
                                j++;
                                // Skips the central difference below.
                                continue;
                            }
                            // Only the lower side is open, so a backward difference is used.
                            if (upperBounds != null && x0 + stepSize > upperBounds[j])
                            {
                                // Downward probe.
                                arg1[j] = x0 - stepSize;
                                // Negative step, so the shared formula yields a backward
                                // difference.
                                stepSize = arg1[j] - x0;
                                // f(x - h) goes into the column.
                                function(arg1, column);
                                // Restores the coordinate before f(x) may be computed.
                                arg1[j] = x0;
                                // f(x) is computed lazily, once per call.
                                if (!haveCenterValue)
                                {
                                    // arg1 equals x here.
                                    arg2 = function(arg1, arg2);
                                    // Marks f(x) as available.
                                    haveCenterValue = true;
                                }

                                // Gives (f(x - h) - f(x)) / (-h).
                                column.SubtractInPlace(arg2).MultiplyInPlace(1.0 / stepSize);
                                // Advances j before continue.
                                j++;
                                // Skips the central difference.
                                continue;
                            }
                            // Both probes lie inside the bounds; a full central difference
                            // follows.
                            arg1[j] = x0 - stepSize;
                            // The representable distance below x0 is reused above, so both probes
                            // use the same h.
                            stepSize = x0 - arg1[j];
                            // f(x - h) is stored in arg0.
                            arg0 = function(arg1, arg0);
                            // Upper probe at the same distance.
                            arg1[j] = x0 + stepSize;
                            // f(x + h) goes into the column.
                            function(arg1, column);
                            // Restores the coordinate.
                            arg1[j] = x0;
                            // Gives (f(x + h) - f(x - h)) / (2h).
                            column.SubtractInPlace(arg0).MultiplyInPlace(0.5 / stepSize);

                            // Advances with the column enumeration.
                            j++;
                        }
                        return jacobian;
                    };
            }
            // Reached for any direction value outside the three cases.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Returns a function that given a vector and a matrix computes
        /// an approximation to the Jacobian matrix of a fouction.
        /// </summary>
        /// <param name="function">
        /// A function that translate an m-dimensional vector into an n-dimensional one.
        /// </param>
        /// <param name="differencingMethod">
        /// The method for computing the differences, i.e. forward or central.
        /// </param>
        /// <param name="scale">
        /// A vector that has elements for each dimension of the vector of the target function, representing
        /// the scale of its unit.
        /// </param>
        /// <param name="lowerBounds">
        /// A vector that specifies a lower limit for each variable. The order of the bounds must
        /// match the order of the variables.
        /// </param>
        /// <param name="upperBounds">
        /// A vector that specifies a lower limit for each variable. The order of the bounds must
        /// match the order of the variables.
        /// </param>
        /// <returns>
        /// A function that takes an m-dimensional vector point and a n by m matrix and
        /// computes an approximation to the Jacobian matrix of the specified
        /// function at the specified point. The result is stored in the input matrix.
        /// </returns>
        public static Func<Vector<double>, Matrix<double>, Matrix<double>> GetNumericalJacobian(
            this Func<Vector<double>, Vector<double>, Vector<double>> function,
            DifferencesDirection differencingMethod, Vector<double> lowerBounds, Vector<double> upperBounds, Vector<double> scale)
        {
            // Without a scale, the bounded unscaled version is used.
            if (scale == null)
            {
                return function.GetNumericalJacobian(differencingMethod, lowerBounds, upperBounds);
            }
            // Without bounds, only scaling applies.
            if ((lowerBounds == null) && (upperBounds == null))
            {
                return function.GetNumericalJacobian(differencingMethod, scale);
            }
            // Forward steps only move up, so only the upper bounds matter.
            if (differencingMethod == DifferencesDirection.Forward && upperBounds == null)
            {
                return function.GetNumericalJacobian(differencingMethod, scale);
            }
            // Backward steps only move down, so only the lower bounds matter.
            if (differencingMethod == DifferencesDirection.Backward && lowerBounds == null)
            {
                return function.GetNumericalJacobian(differencingMethod, scale);
            }

            // Work vector for probe points, shared by every call of the returned delegate.
            Vector<double> arg1 = null;
            // Holds f(x) in one-sided cases and f(x - h) in the central case.
            Vector<double> arg0 = null;
            // Holds f(x) for central-case columns that fall back to a one-sided difference.
            Vector<double> arg2 = null;
            // Each direction returns its own closure.
            switch (differencingMethod)
            {
                // Scaled forward differences that turn downward at the upper bound.
                case DifferencesDirection.Forward:
                    // A null jacobian makes the closure allocate one.
                    return (x1, jacobian) =>
                    {
                        // Create a temporary matrix if necessary
                        if (arg1 == null)
                        {
                            // Sized from the first x.
                            arg1 = Vector.Create<double>(x1.Length);
                        }
                        // When jacobian is null the function allocates its own result.
                        if (arg0 == null && jacobian != null)
                        {
                            // Output length comes from the supplied Jacobian.
                            arg0 = Vector.Create<double>(jacobian.RowCount);
                        }
                        // Copies x1 into arg1; the returned reference is unused.
                        Vector<double> x = x1.CopyTo(arg1);
                        // f(x) is computed once for all columns.
                        arg0 = function(arg1, arg0);
                        if (jacobian == null)
                        {
                            // Rows are outputs and columns are inputs.
                            jacobian = Matrix.Create<double>(arg0.Length, x1.Length);
                        }
                        // j follows the column enumeration.
                        int j = 0;
                        foreach (var column in jacobian.Columns)
                        {
                            // Read from x1 so the restore is exact.
                            double x0 = x1[j];
                            // The step is scaled per coordinate; a negative scale reverses the
                            // probe direction.
                            double stepSize =    
                                1.4901161193847656e-8   
                                * Math.Max(1.0, Math.Abs(x0)) 
                                * scale[j];
                            // Reached only when scale[j] is zero, which leaves the step at zero.
                            if (stepSize == 0.0)
                                stepSize = 1.4901161193847656e-8 * scale[j];

                            // The bound test uses the signed scaled step.
                            if (x0 + stepSize > upperBounds[j])
                            {
                                // Downward probe when the upper side is blocked.
                                arg1[j] = x0 - stepSize;
                                // Negative representable step.
                                stepSize = arg1[j] - x0;

                                // f(x - h) goes into the column.
                                function(arg1, column);
                                // Restores the coordinate.
                                arg1[j] = x0;

                                // Gives the backward quotient.
                                column.SubtractInPlace(arg0).MultiplyInPlace(1.0/stepSize);
                            }
                            else
                            {
                                // Normal upward probe.
                                arg1[j] = x0 + stepSize;
                                // Representable step.
                                stepSize = arg1[j] - x0;

                                // f(x + h) goes into the column.
                                function(arg1, column);

                                // Revert to original value, so we're sure we're not going to have a memory error.

                                arg1[j] = x0;
                                // Gives (f(x + h) - f(x)) / h.
                                column.SubtractInPlace(arg0).MultiplyInPlace(1.0/stepSize);
                            }
                            // Advances with the column enumeration.
                            j++;
                        }
                        return jacobian;
                    };
                // Scaled backward differences that turn upward at the lower bound.
                case DifferencesDirection.Backward:
                    // A null jacobian makes the closure allocate one.
                    return (x1, jacobian) =>
                    {
                        // Create a temporary matrix if necessary
                        if (arg1 == null)
                        {
                            // Sized from the first x.
                            arg1 = Vector.Create<double>(x1.Length);
                        }
                        // When jacobian is null the function allocates its own result.
                        if (arg0 == null && jacobian != null)
                        {
                            // Output length comes from the supplied Jacobian.
                            arg0 = Vector.Create<double>(jacobian.RowCount);
                        }
                        // Copies x1 into arg1; the returned reference is unused.
                        Vector<double> x = x1.CopyTo(arg1);
                        // f(x) is computed once for all columns.
                        arg0 = function(arg1, arg0);
                        if (jacobian == null)
                        {
                            // Rows are outputs and columns are inputs.
                            jacobian = Matrix.Create<double>(arg0.Length, x1.Length);
                        }
                        // j follows the column enumeration.
                        int j = 0;
                        foreach (var column in jacobian.Columns)
                        {
                            // Read from x1 so the restore is exact.
                            double x0 = x1[j];
                            // The step is scaled per coordinate.
                            double stepSize = 
                                1.4901161193847656e-8 
                                * Math.Max(1.0, Math.Abs(x0)) 
                                * scale[j];

                            // For a zero scale the step falls back to the unscaled 1.49e-8.
                            if (stepSize == 0.0)
                                stepSize = 1.4901161193847656e-8;

                            // A step below the lower bound is taken upward instead; upperBounds is
                            // not consulted here.
                            if (x0 - stepSize < lowerBounds[j])
                            {
                                // Upward probe.
                                arg1[j] = x0 + stepSize;
                                // Representable positive step.
                                stepSize = arg1[j] - x0;

                                // f(x + h) goes into the column.
                                function(arg1, column);
                                // Restores the coordinate.
                                arg1[j] = x0;

                                // Gives the forward quotient.
                                column.SubtractInPlace(arg0).MultiplyInPlace(1.0/stepSize);
                            }
                            else
                            {
                                // Normal downward probe.
                                arg1[j] = x0 - stepSize;
                                // Negative step.
                                stepSize = arg1[j] - x0;

                                // f(x - h) goes into the column.
                                function(arg1, column);
                                // Revert to original value, so we're sure we're not going to have a memory error.
                                arg1[j] = x0;

                                // Gives (f(x - h) - f(x)) / (-h).
                                column.SubtractInPlace(arg0).MultiplyInPlace(1.0/stepSize);
                            }
                            // Advances with the column enumeration.
                            j++;
                        }
                        return jacobian;
                    };
                // Scaled central differences with one-sided fallbacks at the bounds.
                case DifferencesDirection.Central:
                    // A null jacobian makes the closure allocate one.
                    return (x1, jacobian) =>
                    {
                        // Create a temporary matrix if necessary
                        if (arg1 == null)
                        {
                            // Sized from the first x.
                            arg1 = Vector.Create<double>(x1.Length);
                        }
                        // Output length comes from the supplied Jacobian.
                        if (arg0 == null && jacobian != null)
                        {
                            // arg0 is reused for f(x - h).
                            arg0 = Vector.Create<double>(jacobian.RowCount);
                        }
                        // Copies x1 into arg1; the returned reference is unused.
                        Vector<double> x = x1.CopyTo(arg1);
                        // f(x) is computed at most once per call.
                        bool haveCenterValue = false;
                        // When sizing a new Jacobian, f(x) is kept for later reuse.
                        if (jacobian == null)
                        {
                            // arg2 is reused across calls.
                            arg2 = function(arg1, arg2);
                            // Marks f(x) as available.
                            haveCenterValue = true;
                            // Rows are outputs and columns are inputs.
                            jacobian = Matrix.Create<double>(arg2.Length, x1.Length);
                        }
                        // j follows the column enumeration.
                        int j = 0;
                        foreach (Vector<double> column in jacobian.Columns)
                        {
                            // Read from x1 so the restore is exact.
                            double x0 = x1[j];
                            // The step is scaled per coordinate.
                            double stepSize =  
                                1.4901161193847656e-8 
                                * Math.Max(1.0, Math.Abs(x0))
                                * scale[j];

                            // For a zero scale the step falls back to 1.49e-8.
                            if (stepSize == 0.0)
                                stepSize = 1.4901161193847656e-8;

                            // A null bounds vector means that side is unbounded.
                            if (lowerBounds != null && x0 - stepSize < lowerBounds[j])
                            {
                                // Both sides are blocked.
                                if (upperBounds != null && x0 + stepSize > upperBounds[j])
                                {
                                    // The column is set to zero rather than probing outside the
                                    // bounds.
                                    column.SetValue(0);
                                    // Advances j, since continue skips the increment at the end of
                                    // the loop.
                                    j++;
                                    continue;
                                }
                                // Forward difference when only the upper side is open.
                                arg1[j] = x0 + stepSize;
                                // Representable positive step.
                                stepSize = arg1[j] - x0;

                                // f(x + h) goes into the column.
                                function(arg1, column);

                                // Restored before f(x) is evaluated.
                                arg1[j] = x0;

                                // f(x) is computed lazily, once per call.
                                if (!haveCenterValue)
                                {
                                    // arg1 equals x here.
                                    arg2 = function(arg1, arg2);
                                    // Marks f(x) as available.
                                    haveCenterValue = true;
                                }

                                // Gives (f(x + h) - f(x)) / h.
                                column.SubtractInPlace(arg2).MultiplyInPlace(1.0 / stepSize);
                                // Advances j before continue.
                                j++;
                                // Skips the central difference.
                                continue;
                            }
                            // Only the lower side is open.
                            if (upperBounds != null && x0 + stepSize > upperBounds[j])
                            {
                                // Downward probe.
                                arg1[j] = x0 - stepSize;
                                // Negative step.
                                stepSize = arg1[j] - x0;

                                // f(x - h) goes into the column.
                                function(arg1, column);

                                // Restores the coordinate.
                                arg1[j] = x0;

                                // f(x) is computed lazily.
                                if (!haveCenterValue)
                                {
                                    // arg1 equals x here.
                                    arg2 = function(arg1, arg2);
                                    // Marks f(x) as available.
                                    haveCenterValue = true;
                                }

                                // Gives (f(x - h) - f(x)) / (-h).
                                column.SubtractInPlace(arg2).MultiplyInPlace(1.0/stepSize);
                                // Advances j before continue.
                                j++;
                                // Skips the central difference.
                                continue;
                            }

                            // Both probes lie inside the bounds.
                            arg1[j] = x0 - stepSize;
                            // The representable distance below x0 is reused for the upper probe.
                            stepSize = x0 - arg1[j];

                            // f(x - h) is stored in arg0.
                            arg0 = function(arg1, arg0);

                            // Upper probe at the same distance.
                            arg1[j] = x0 + stepSize;

                            // f(x + h) goes into the column.
                            function(arg1, column);
                            // Restores the coordinate.
                            arg1[j] = x0;

                            // Gives (f(x + h) - f(x - h)) / (2h).
                            column.SubtractInPlace(arg0).MultiplyInPlace(0.5/stepSize);

                            // Advances with the column enumeration.
                            j++;
                        }
                        return jacobian;
                    };
            }
            // Reached for any direction value outside the three cases.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Returns a function that given a vector and a matrix computes
        /// an approximation to the Jacobian matrix of a fouction.
        /// </summary>
        /// <param name="functions">
        /// An array of m functions of n variables, that together form the n-dimensional target function.
        /// </param>
        /// <returns>
        /// A function that takes an m-dimensional vector point and a n by m matrix and
        /// computes an approximation to the Jacobian matrix of the specified
        /// function at the specified point. The result is stored in the input matrix.
        /// </returns>
        public static Func<Vector<double>, Matrix<double>, Matrix<double>> GetNumericalJacobian(this Func<Vector<double>, double>[] functions)
        {
            // Copy of x that is perturbed one coordinate at a time; created on first call and
            // reused after.
            Vector<double> arg0 = null;
            // Holds the function values at x; sized from the array length on first call.
            Vector<double> arg1 = null;
            // A null jacobian makes the closure allocate one.
            return (x1, jacobian) =>
            {
                // Create a temporary matrix if necessary
                if (arg0 == null)
                {
                    // Both buffers are created together, and only when arg0 is still null.
                    arg0 = Vector.Create<double>(x1.Length);
                    // One entry per component function.
                    arg1 = Vector.Create<double>(functions.Length);
                }

                // Copy so perturbations do not reach the caller's x.
                x1.CopyTo(arg0);
                // Evaluates each component function once at x.
                for (int i = 0; i < functions.Length; i++)
                {
                    // The value is stored at index i.
                    arg1.SetValue(functions[i](arg0), i);
                }

                if (jacobian == null)
                {
                    // Rows are functions and columns are variables.
                    jacobian = Matrix.Create<double>(arg1.Length, x1.Length);
                }
                // j follows the column enumeration.
                int j = 0;
                foreach (Vector<double> column in jacobian.Columns)
                {
                    // Read from x1 so the restore is exact.
                    double x0 = x1[j];
                    // Relative step for |x0| > 1, absolute 1.49e-8 otherwise; forward only.
                    double stepSize = 1.4901161193847656e-8 * Math.Max(1.0, Math.Abs(x0));
                    arg0[j] = x0 + stepSize;
                    // Representable step.
                    stepSize = arg0[j] - x0;

                    // The column is filled entry by entry with each function's value at the
                    // perturbed point.
                    for (int k = 0; k < functions.Length; k++)
                    {
                        column[k] = functions[k](arg0);
                    }
                    // Revert to original value, so we're sure we're not going to have a memory error.
                    arg0[j] = x0;

                    // Gives the forward quotient.
                    column.SubtractInPlace(arg1).MultiplyInPlace(1.0 / stepSize);
                    // Advances with the column enumeration.
                    j++;
                }

                // The same matrix is returned as was passed in, or the new one.
                return jacobian;
            };
        }

        #endregion

        #region Jacobian calculation from gradient
        /// <summary>
        /// Calculates the gradient vector of a real-valued function
        /// of several variables.
        /// </summary>
        /// <param name="function">
        /// The <see cref="Func{T, TResult}"/> that represents the
        /// function for which the gradient is to be calculated. The target function
        /// receives a parameter vector with the values for the function's variables
        /// and returns the value of the function.
        /// </param>
        /// <returns>
        /// The <see cref="Func{T1, T2, TResult}"/> that represents the gradient function.
        /// </returns>
        public static Func<Vector<double>, Vector<double>, Vector<double>> GetNumericalGradient(
            this Func<Vector<double>, double> function)
        {
            // Uses forward differences with base step 2^-26.
            return function.ForwardGradient(1.4901161193847656e-8);
        }

        /// <summary>
        /// Builds a central-difference Jacobian of a vector function, sized n by n.
        /// </summary>
        internal static Func<Vector<double>, Matrix<double>, Matrix<double>> CentralJacobian(
            this Func<Vector<double>, Vector<double>, Vector<double>> function, double stepSize)
        {
            // Probe point, reused across calls.
            Vector<double> arg1 = null;
            // Holds f(x - h).
            Vector<double> arg0 = null;
            // Holds f(x + h).
            Vector<double> arg2 = null;

            // Buffers are sized from the first call (the output length from a supplied Jacobian)
            // and reused after that.
            return (x, jacobian) =>
            {
                // Create a temporary matrix if necessary
                if (arg1 == null)
                {
                    arg1 = Vector.Create<double>(x.Length);
                }
                if (arg2 == null)
                {
                    arg2 = Vector.Create<double>(jacobian == null ? x.Length : jacobian.RowCount);
                }
                if (arg0 == null)
                {
                    arg0 = Vector.Create<double>(jacobian == null ? x.Length : jacobian.RowCount);
                }
                if (jacobian == null)
                {
                    // Square: the output length is assumed to equal the input length.
                    jacobian = Matrix.Create<double>(x.Length, x.Length);
                }

                // Copy so perturbations do not reach the caller's x.
                x.CopyTo(arg1);
                for (int j = 0; j < x.Length; j++)
                {
                    // Relative step: stepSize times |x[j]|.
                    double h = stepSize * Math.Abs(x[j]);
                    // Near zero the relative step collapses, so it is raised to stepSize. Example:
                    // stepSize 1e-6 and x[j] = 1e-12 gives h = 1e-6.
                    if (h < (stepSize / 10000.0))
                        h = stepSize;
                    // Upper probe.
                    double temp = x[j] + h;
                    // Representable upper step.
                    h = temp - x[j];
                    arg1[j] = temp;
                    // f(x + h) goes into arg2.
                    function(arg1, arg2);
                    
                    // Lower probe using the same h.
                    temp = x[j] - h;
                    // The lower step may round differently, so it is measured separately.
                    double hb = x[j] - temp;
                    arg1[j] = temp;
                    
                    // f(x - h) goes into arg0.
                    function(arg1, arg0);
                    // Dividing by h + hb, the true spacing, keeps the quotient correct when the
                    // two steps differ.
                    Vector.SubtractInto(arg2, arg0, jacobian.GetColumn(j)).DivideInPlace(h + hb);

                    // Restores the coordinate before the next column.
                    arg1[j] = x[j];
                }

                return jacobian;
            };
        }


        /// <summary>
        /// Builds a forward-difference gradient; n + 1 evaluations per call.
        /// </summary>
        internal static Func<Vector<double>, Vector<double>, Vector<double>> ForwardGradient(this Func<Vector<double>, double> function, double stepSize)
        {
            // Probe point, reused across calls.
            Vector<double> arg1 = null;
            // A null gradient makes the closure allocate one.
            return (x, gradient) =>
            {
                if (arg1 == null)
                {
                    arg1 = Vector.Create<double>(x.Length);
                }
                if (gradient == null)
                {
                    gradient = Vector.Create<double>(x.Length);
                }
                // Evaluated once at the unperturbed point.
                double y0 = function(x);
                // Copy so perturbations do not reach the caller's x.
                x.CopyTo(arg1);
                for (int j = 0; j < x.Length; j++)
                {
                    // Relative step.
                    double h = stepSize * Math.Abs(x[j]);
                    // Falls back to an absolute step near zero.
                    if (h < (stepSize / 10000.0))
                        h = stepSize;
                    // Probe point.
                    double temp = x[j] + h;
                    // Representable step.
                    h = temp - x[j];
                    arg1[j] = temp;

                    // Function value at the probe.
                    double y1 = function(arg1);
                    // Forward quotient.
                    gradient[j] = (y1 - y0) / h;

                    // Restores the coordinate.
                    arg1[j] = x[j];
                }
                return gradient;
            };
        }

        /// <summary>
        /// Forward-difference Hessian from f(x), f(x + h_i), f(x + h_j) and f(x + h_i + h_j); about
        /// n(n + 1)/2 + n + 1 evaluations.
        /// </summary>
        internal static Matrix<double> ForwardHessian(Func<Vector<double>, double> function, Vector<double> x, Matrix<double> hessian)
        {
            // n is the number of variables.
            int n = x.Length;
            // The base value, used in every entry.
            double f = function(x);
            // One step size for all coordinates: 1e-5 times the largest |x|, but at least 1e-7.
            double stepSize = 1e-5 * Math.Max(Vector.AbsoluteMax(x), 0.01);
            // Gives each coordinate's representable step.
            Vector<double> h = (x + stepSize) - x;
            // Holds f(x + h_j).
            var w = Vector.Create<double>(n);

            // Precompute the values 
            Vector<double>[] x1 = new Vector<double>[n];
            // Builds each single-step point and its value.
            for (int j = 0; j < n; j++)
            {
                // One clone per coordinate.
                x1[j] = x.Clone();
                // Step only in coordinate j.
                x1[j][j] += h[j];
                // Stores f(x + h_j).
                w[j] = function(x1[j]);
            }
            if (hessian == null)
            {
                // A new matrix is created when none is supplied; every entry is overwritten below.
                hessian = Matrix.Create<double>(n, n).AddOuterProductInPlace(h);
            }

            // Temporay vector for the x1 argument
            Vector<double> dx = x.Clone();
            // Fills column j.
            for (int j = 0; j < n; j++)
            {
                // Starts from x + h_j.
                x1[j].CopyTo(dx);
                // We're only doing the diagonal and upper trianglular elements, then
                // mirror the matrix.
                for (int i = 0; i <= j; i++)
                {
                    // Saves the coordinate so it can be restored.
                    double tmp = dx[i];
                    // Adds the step for coordinate i.
                    dx[i] = tmp + h[i];
                    // Overwriting symmetric slots at once needs i <= j. Each entry is divided by
                    // h_i h_j.
                    hessian[i, j] = hessian[j, i] = ((function(dx) - w[j]) - w[i] + f) / (h[i] * h[j]);
                    // Restores coordinate i.
                    dx[i] = tmp;
                }
            }
            // Returns the symmetric matrix.
            return hessian;
        }
        #endregion
    }
}
