/*
 * Finds a step length along a descent direction that meets the strong Wolfe conditions: sufficient
 * decrease of the value and a small enough slope magnitude, with Evaluate and EvaluateDerivative
 * giving the value and slope at a step. OnInit sets up all the state that Iterate and
 * TestConvergence read, so it has to run before them. OnInit checks the slope at zero, sets the
 * decrease and curvature thresholds and tries a unit step. Iterate gets a safeguarded trial step
 * from CalculateStep, keeps it inside the current interval and evaluates it. TestConvergence stops
 * on a Wolfe point, a collapsed interval or an inconsistent state, and stores the step in Bracket.
 */
using System;
using System.Linq;
using System.Text;

namespace Extreme.Mathematics.Optimization
{
    // This is a line search algorithm due to Jorge J. Moré and David J. Thuente.

    public sealed class MoreThuenteLineSearch : OneDimensionalOptimizer
    {
        #region Local variables

        /// <summary>
        /// Lower and upper ends of the interval the next trial step is confined to; OnInit and
        /// Iterate reset them, and CalculateStep clamps its result to them.
        /// </summary>
        private double minStep;
        private double maxStep;
        /// <summary>
        /// Value and slope at step zero; df0 must be negative.
        /// </summary>
        private double f0;
        private double df0;
        /// <summary>
        /// fDescent is the sufficient-decrease bound f0 + step * dfDescent for the current step;
        /// dfDescent is negative and dfCurvature positive, e.g. factors 0.0001 and 0.9 with df0 =
        /// -2 give -0.0002 and 1.8.
        /// </summary>
        private double fDescent;
        private double dfDescent;
        private double dfCurvature;
        /// <summary>
        /// The latest trial step with its value and slope.
        /// </summary>
        private double step;
        private double f;
        private double df;
        /// <summary>
        /// Best step so far (step1) and the other end of the interval of uncertainty (step2), each
        /// with value and slope; once bracketed is set a minimizer lies between them.
        /// </summary>
        private double step1;
        private double f1;
        private double df1;
        private double step2;
        private double f2;
        private double df2;
        /// <summary>
        /// Set when CalculateStep finds that the points enclose a minimizer; nothing clears it
        /// after OnInit.
        /// </summary>
        private bool bracketed;
        /// <summary>
        /// Whether values are shifted by the line step * dfDescent before a step is computed; once
        /// cleared it stays cleared until OnInit.
        /// </summary>
        private bool useModifiedFunction;
        /// <summary>
        /// Interval lengths at the last two bracketed iterations, used by the bisection test in
        /// Iterate.
        /// </summary>
        private double width;
        private double previousWidth;
        /// <summary>
        /// Case returned by the last CalculateStep call, 1 to 4, or 0 for an inconsistent state,
        /// which TestConvergence reports as round-off error.
        /// </summary>
        private int infoc;
        private double descentFactor = 0.0001;
        private double curvatureFactor0 = 0.9;
        /// <summary>
        /// Backs MaxStepLength; OnInit uses it only to set the starting widths.
        /// </summary>
        private double maxStep0 = 1e20;

        #endregion

        private MultidimensionalOptimizer optimizer;

        /// <summary>
        /// Uses descent factor 0.0001 and curvature factor 0.9.
        /// </summary>
        public MoreThuenteLineSearch(MultidimensionalOptimizer optimizer) : this(optimizer, 0.0001, 0.9) {}

        public MoreThuenteLineSearch(MultidimensionalOptimizer optimizer, 
            double descentFactor, double curvatureFactor)
        {
            this.optimizer = optimizer;
            if (descentFactor <= 0) ThrowException.ArgumentOutOfRange("descentFactor");
            if (curvatureFactor <= 0) ThrowException.ArgumentOutOfRange("curvatureFactor");

            this.descentFactor = descentFactor;
            this.curvatureFactor0 = curvatureFactor;
        }

        public double MaxStepLength
        {
            get { return maxStep0; }
            set
            {
                if (value <= 0) ThrowException.ArgumentOutOfRange("value");
                maxStep0 = value;
            }
        }
        public double DescentFactor
        {
            get { return descentFactor; }
            set 
            {
                if (value <= 0 || value >= 1) ThrowException.ArgumentOutOfRange("value");
                descentFactor = value; 
            }
        }
        public double CurvatureFactor
        {
            get { return curvatureFactor0; }
            set 
            {
                if (value <= 0 || value >= 1) ThrowException.ArgumentOutOfRange("value");
                curvatureFactor0 = value; 
            }
        }

        /// <summary>
        /// Before bracketing, the upper bound lies this many last step increments beyond the
        /// current step.
        /// </summary>
        private double extrapolationFactor = 4.0;
        /// <summary>
        /// Relative interval width at which a bracketed search stops.
        /// </summary>
        private double tolerance = 1.4901161193847656e-08;

        protected override void OnInit()
        {
            base.OnInit();

            f0 = Evaluate(0);

            df0 = EvaluateDerivative(0);

            // A non-negative slope at zero means the direction does not descend, so no step can
            // satisfy sufficient decrease.
            if (df0 >= 0)
            {
                ThrowException.InvalidOperation(Resources.GetString("minNoDescent"));
            }

            minStep = 1e-20;
            maxStep = maxStep0;

            dfDescent = descentFactor * df0;
            dfCurvature = -curvatureFactor0 * df0;

            width = maxStep - minStep;
            // Doubled so the first bracketed bisection test compares against a large length.
            previousWidth = 2 * width;

            // numbers backed up one step
            step1 = 0;
            f1 = f0;
            df1 = df0;
            step2 = 0;
            f2 = f0;
            df2 = df0;

            // initial steps
            step = 1.0;
            minStep = 0;
            // For the unit step this gives the interval [0, 5]: 1 + 4 * (1 - 0).
            maxStep = step + extrapolationFactor * (step - step1);
            fDescent = f0 + step * dfDescent;

            f = Evaluate(step);
            df = EvaluateDerivative(step);

            bracketed = false;
            useModifiedFunction = true;

            // Starts nonzero so TestConvergence does not report round-off before the first
            // Iterate.
            infoc = 1;
        }

        protected override AlgorithmStatus TestConvergence()
        {
            AlgorithmStatus status = AlgorithmStatus.Busy;

            // Inside a bracket the trial step must lie strictly between the ends; reaching an end
            // there, or a 0 case from CalculateStep, stops with round-off error.
            if ((bracketed && (step <= minStep || step >= maxStep)) || infoc == 0)
            {
                status = AlgorithmStatus.RoundOffError;
            }
            else if (step == maxStep && f <= fDescent && df <= dfDescent)
            {
                status = AlgorithmStatus.Converged;
            }
            else if (step == minStep && f >= fDescent && df >= dfDescent)
            {
                status = AlgorithmStatus.Converged;
            }
            else if (bracketed && maxStep - minStep <= tolerance * maxStep)
            {
                status = AlgorithmStatus.Converged;
            }
            else if (f <= fDescent && Math.Abs(df) <= dfCurvature)
            {
                status = AlgorithmStatus.Converged;
            }

            if (status != AlgorithmStatus.Busy)
            {
                // Every stop, round-off included, reports the current trial step and its value.
                Bracket.Extremum = step;
                Bracket.ValueAtExtremum = f;
            }

            return status;
        }

        protected override void Iterate()
        {
            // If f is lower than the current minimum, define the function psi
            // as a modified function that does not affect the convergence of the
            // algorithm near the minimum. Otherwise, leave psi unchanged
            if (useModifiedFunction && (f <= fDescent) && (df >= Math.Min(dfDescent, dfCurvature)))
            {
                useModifiedFunction = false;
            }
            if (useModifiedFunction && (f <= f1) && (f > fDescent))
            {
                // Replace psi and dpsi by a modified function phi and compute a safeguarded
                // step for phi
                f -= step * dfDescent;
                df -= dfDescent;

                f1 -= step1 * dfDescent;
                df1 -= dfDescent;

                f2 -= step2 * dfDescent;
                df2 -= dfDescent;

                infoc = CalculateStep();

                // Replace phi and dphi by the original function and gradient
                f1 += step1 * dfDescent;
                df1 += dfDescent;

                f2 += step2 * dfDescent;
                df2 += dfDescent;
            }
            else
            {
                // Compute a safeguarded step for psi
                infoc = CalculateStep();
            }

            if (bracketed)
            {
                // Bisects when the interval did not shrink enough; e.g. ends 0 and 1 with
                // previousWidth 1.2 give 1 > 0.792, so step becomes 0.5.
                if (Math.Abs(step2 - step1) > 0.66 * previousWidth)
                {
                    step = step1 + 0.5 * (step2 - step1);
                }
                previousWidth = width;
                width = Math.Abs(step2 - step1);

                minStep = Math.Min(step1, step2);
                maxStep = Math.Max(step1, step2);
            }
            else
            {
                // Extrapolates: e.g. step1 = 1 and new step 5 give bounds [1, 21].
                minStep = step1;
                maxStep = step + extrapolationFactor * (step - step1);
            }

            // force step within bounds
            step = Math.Max(step, minStep);
            step = Math.Min(step, maxStep);

            // calculate function value and gradient
            f = Evaluate(step);
            df = EvaluateDerivative(step);

            // update sufficient decrease value for the new step
            fDescent = f0 + step * dfDescent;
        }
        /// <summary>
        /// Computes the next trial step from step1, step2 and the latest trial by cubic, quadratic
        /// or secant interpolation of values and slopes, moves the interval ends, may set
        /// bracketed, and returns which of four cases applied.
        /// </summary>
        private int CalculateStep()
        {
            double p, q, r, s, sg, gamma, theta;
            double newStep;
            bool bound;
            int info = 0;

            // Returns 0 with nothing changed if a bracketed step lies outside the interval, if df1
            // does not point from step1 toward step, or if the bounds cross; the second test also
            // rules out df1 = 0 and step = step1, so the divisions by step - step1 are nonzero.
            if (bracketed && ((step <= step1 && step <= step2) || (step >= step1 && step >= step2)) ||
                (df1 * (step - step1) >= 0.0) || maxStep < minStep)
            {
                return info;
            }

            // sg is df with the sign of df1 applied, so it is negative exactly when the slopes
            // have opposite signs.
            sg = (df1 > 0) ? df : -df;

            // Case 1: a higher function value
            if (f > f1)
            {
                info = 1;
                bound = true;

                // theta and gamma give the minimizer of the cubic matching values and slopes at
                // step1 and step; s scales the terms so squaring cannot overflow, and the sign of
                // gamma follows the direction between the points.
                theta = 3.0 * (f1 - f) / (step - step1) + df1 + df;
                s = Math.Max(Math.Abs(theta), Math.Max(Math.Abs(df1), Math.Abs(df)));

                gamma = s * Math.Sqrt(Math.Pow(theta / s, 2.0) - df1 / s * (df / s));
                if (step < step1)
                {
                    gamma = -gamma;
                }

                p = gamma - df1 + theta;
                q = gamma - df1 + gamma + df;
                r = p / q;

                double stepc = step1 + r * (step - step1);
                // steps minimizes the quadratic through f1, df1 and f; the cubic step is taken
                // when nearer step1, otherwise the midpoint of the two.
                double steps = step1 + df1 / ((f1 - f) / (step - step1) + df1) / 2 * (step - step1);
                if (Math.Abs(stepc - step1) < Math.Abs(steps - step1))
                {
                    newStep = stepc;
                }
                else
                {
                    newStep = stepc + (steps - stepc) / 2.0;
                }

                // A higher value than at step1 means a minimizer lies between step1 and step.
                bracketed = true;
            }
                // Case 2: a lower function value and derivatives of opposite signs
            else if (sg < 0.0)
            {
                info = 2;
                bound = false;

                theta = 3.0 * (f1 - f) / (step - step1) + df1 + df;
                s = Math.Max(Math.Abs(theta), Math.Max(Math.Abs(df1), Math.Abs(df)));

                gamma = s * Math.Sqrt(Math.Pow(theta / s, 2.0) - df1 / s * (df / s));
                if (step > step1)
                {
                    gamma = -gamma;
                }

                p = gamma - df + theta;
                q = gamma - df + gamma + df1;
                r = p / q;

                double stepc = step + r * (step1 - step);
                // Secant step where the line through the two slopes crosses zero; the step farther
                // from step is taken.
                double steps = step + df / (df - df1) * (step1 - step);
                if (Math.Abs(stepc - step) > Math.Abs(steps - step))
                {
                    newStep = stepc;
                }
                else
                {
                    newStep = steps;
                }
                // Slopes of opposite sign enclose a minimizer between step and step1.
                bracketed = true;
            }

                // Case 3: a lower function value, derivatives of the same sign, and the
                // magnitude of the derivative decreases
            else if (Math.Abs(df) < Math.Abs(df1))
            {
                info = 3;
                bound = true;

                theta = 3.0 * (f1 - f) / (step - step1) + df1 + df;
                s = Math.Max(Math.Abs(theta), Math.Max(Math.Abs(df1), Math.Abs(df)));

                // Clamped at zero because with slopes of one sign the cubic may have no real
                // minimizer.
                gamma = s * Math.Sqrt(Math.Max(0, Math.Pow(theta / s, 2.0) - df1 / s * (df / s)));
                if (step > step1)
                {
                    gamma = -gamma;
                }

                p = gamma - df + theta;
                q = gamma + (df1 - df) + gamma;
                r = p / q;

                double stepc;
                // A usable cubic step needs r < 0 and nonzero gamma; otherwise the step goes to
                // the bound on the far side of step from step1.
                if (r < 0.0 && gamma != 0.0)
                {
                    stepc = step + r * (step1 - step);
                }
                else if (step > step1)
                {
                    stepc = maxStep;
                }
                else
                {
                    stepc = minStep;
                }

                double steps = step + df / (df - df1) * (step1 - step);

                // Once bracketed the step nearer to step is taken; before that the farther one, to
                // extrapolate.
                if (bracketed)
                {
                    if (Math.Abs(step - stepc) < Math.Abs(step - steps))
                    {
                        newStep = stepc;
                    }
                    else
                    {
                        newStep = steps;
                    }
                }
                else if (Math.Abs(step - stepc) > Math.Abs(step - steps))
                {
                    newStep = stepc;
                }
                else
                {
                    newStep = steps;
                }
            }
            // Case 4: a lower function value, derivatives of the same sign, and the
            // magnitude of the derivative does not decrease
            else
            {
                info = 4;
                bound = false;

                if (bracketed)
                {
                    // Interpolates with the data at step2 rather than step1.
                    theta = 3.0 * (f - f2) / (step2 - step) + df2 + df;
                    s = Math.Max(Math.Abs(theta), Math.Max(Math.Abs(df2), Math.Abs(df)));

                    gamma = s * Math.Sqrt(Math.Pow(theta / s, 2.0) - df2 / s * (df / s));
                    if (step > step2) gamma = -gamma;

                    p = gamma - df + theta;
                    q = gamma - df + gamma + df2;
                    r = p / q;

                    newStep = step + r * (step2 - step);
                }
                else
                {
                    // Without a bracket the step jumps to the bound on the far side of step from
                    // step1.
                    if (step > step1)
                    {
                        newStep = maxStep;
                    }
                    else
                    {
                        newStep = minStep;
                    }
                }
            }

            // update the interval which contains a minimizer
            if (f > f1)
            {
                step2 = step;
                f2 = f;
                df2 = df;
            }
            else
            {
                if (sg < 0)
                {
                    step2 = step1;
                    f2 = f1;
                    df2 = df1;
                }

                step1 = step;
                f1 = f;
                df1 = df;
            }

            // Clamped to the bounds set by the previous Iterate.
            newStep = Math.Min(maxStep, newStep);
            newStep = Math.Max(minStep, newStep);
            step = newStep;

            // force a sufficient decrease in the size of the interval of uncertainty
            if (bracketed)
            {
                // In cases 1 and 3 the step goes at most 0.66 of the way from step1 toward step2;
                // e.g. step1 = 2 and step2 = 1 give a floor of 1.34.
                if (bound)
                {
                    if (step2 > step1)
                    {
                        step = Math.Min(step1 + 0.66 * (step2 - step1), step);
                    }
                    else
                    {
                        step = Math.Max(step1 + 0.66 * (step2 - step1), step);
                    }
                }
            }

            return info;
        }
    }
}
