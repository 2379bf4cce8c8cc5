using System;
using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics.SpecialFunctions
{
    /// <summary>
    /// Provides static functions for computing Bessel functions.
    /// </summary>
    public static class Bessel
    {
        /// <summary>
        /// Runs License.Verify during type initialization and stores its result in this field.
        /// </summary>
        static bool verified = License.Verify();

        /// <summary>
        /// Coefficient tables for the small-argument ranges of J0, J1, Y0 and Y1. They stay null
        /// until the first call that needs them and are then built once under lockObject.
        /// </summary>
        static ChebyshevSeries order0Approximation;
        static ChebyshevSeries order1Approximation;
        static ChebyshevSeries Yorder0expansion;
        static ChebyshevSeries Yorder1expansion;

        #region J0
        /// <summary>
        /// Evaluates the Bessel function of the first kind and order zero at x.
        /// </summary>
        /// <param name="x">The x value at which to evaluate the Bessel function.</param>
        /// <returns><c>J0(x)</c>.</returns>
        public static double J0(double x)
        {
            // Folding negative input here makes J0(-x) return the same value as J0(x), so every
            // later range test sees a non-negative x.
            if (x < 0)
                x = -x;

            // Below this cutoff the function returns exactly 1, its value at zero; x = 0 also
            // lands here.
            if (x < 2.9802322387695312e-08)
                return 1.0;
            
            // The bound is inclusive, while J1 uses a strict one, so x = 4 takes the table path
            // here but the asymptotic path in J1.
            if (x <= 4.0)
            {
                // The unlocked test skips the lock once the table exists, and the second test
                // inside the lock stops a thread that waited on the lock from building the table
                // again.
                if (order0Approximation == null)
                {
                    lock (lockObject)
                    {
                        if (order0Approximation == null)
                        {
                            order0Approximation = new ChebyshevSeries(
                                0.100254161968939137,
                                -0.665223007764405132,
                                0.248983703498281314,
                                -0.033252723170035769,
                                0.002311417930469420,
                                -0.000099112774199508,
                                2.8916708643998e-06,
                                -0.000000061210858663,
                                9.838650793e-10,
                                -1.24235515e-11,
                                1.265433e-13,
                                -1.0619e-15,
                                7.4e-18);
                        }
                    }
                }

                // The argument x*x/8 - 1 maps the range onto -1 to 1: x = 0 gives -1, x = 2 gives
                // -0.5 and x = 4 gives 1.
                return order0Approximation.ValueAt(x * x / 8.0 - 1.0);
            }

            double modulus, phase;

            // For x above 4, the modulus and phase tables are evaluated at 32/x² - 1, which is 1
            // at x = 4 and moves toward -1 as x grows.
            Order0ModulusAndPhase(x, out modulus, out phase);
            
            // The amplitude carries a 1/sqrt(x) factor, while HankelCos supplies the oscillation
            // in x, shifted by phase/x.
            return (0.75 + modulus) / Math.Sqrt(x) *
                HankelCos(x, phase / x);
        }
        #endregion

        #region J1
        /// <summary>
        /// Evaluates the Bessel function of the first kind and order one at x.
        /// </summary>
        /// <param name="x">The x value at which to evaluate the Bessel function.</param>
        /// <returns><c>J1(x)</c>.</returns>
        public static double J1(double x)
        {
            // The sign of x is kept for the result: the ranges below work on absX and put the sign
            // back, so J1(-x) = -J1(x).
            double absX = Math.Abs(x);

            // Double.Epsilon is the smallest positive subnormal, so only zero and that single
            // value, in either sign, reach this return of 0.
            if (absX < 2 * Double.Epsilon)
                return 0.0;

            // Tiny arguments use the linear term 0.5·x, which keeps the sign of x.
            if (absX < 4.2146848510894035e-08)
                return 0.5 * x;

            if (absX < 4.0)
            {
                // Uses the same double-checked lazy creation as J0, under the shared lockObject.
                if (order1Approximation == null) {
                    lock (lockObject)
                    {
                        if (order1Approximation == null)
                        {
                            order1Approximation = new ChebyshevSeries(
                                -0.117261415133327869,
                                -0.253615218307906404,
                                0.050127080984469566,
                                -0.004631514809625081,
                                0.000247996229415914,
                                -0.000008678948686278,
                                0.000000214293917143,
                                -0.000000003936093079,
                                0.000000000055911823,
                                -0.000000000000632761,
                                0.000000000000005840,
                                -0.000000000000000044);
                        }
                    }

                }

                // Multiplying by x rather than absX makes the result odd in x, because the table
                // argument x²/8 - 1 is the same for x and -x.
                return x * (0.25 + order1Approximation.ValueAt(x * x / 8.0 - 1.0));
            }
            
            double modulus, phase;

            // Passing x rather than absX does no harm, because the transform inside squares its
            // input.
            Order1ModulusAndPhase(x, out modulus, out phase);

            // J1 uses HankelSin where J0 uses HankelCos; the two differ only in how the sine and
            // cosine terms are combined.
            double value = (0.75 + modulus) / Math.Sqrt(absX) *
                HankelSin(absX, phase / absX);

            // Restores the sign dropped by using absX in the asymptotic branch.
            if (x < 0)
                return -value;
            else
                return value;
        }
        #endregion

        #region Y0
        /// <summary>
        /// Evaluates the Bessel function of the second kind and order zero at x.
        /// </summary>
        /// <param name="x">The x value at which to evaluate the Bessel function.</param>
        /// <remarks>Y<sub>0</sub> is defined only for positive arguments.  For negative arguments,
        /// NaN is returned.</remarks>
        /// <returns>Y<sub>0</sub>(x).</returns>
        public static double Y0(double x)
        {
            double modulus, phase;

            // Returns NaN for negative x; zero is allowed and falls into the next branch.
            if (x < 0.0)
                return Double.NaN;

            // For x = 0, Math.Log returns negative infinity, so Y0(0) is negative infinity; other
            // tiny x use this log form with no table.
            if (x < 1.4901161193847656e-08)
                return -0.07380429510868723 + 0.636619772367581340 * Math.Log(x);

            // The bound is strict, so x = 4 goes to the asymptotic branch.
            if (x < 4.0)
            {
                if (Yorder0expansion == null)
                {
                    lock (lockObject)
                    {
                        if (Yorder0expansion == null)
                        {
                            Yorder0expansion = new ChebyshevSeries(
                                -0.011277839392865573,
                                -0.128345237560420350,
                                -0.104378847997942490,
                                0.023662749183969694,
                                -0.002090391647700486,
                                0.000103975453939057,
                                -0.000003369747162423,
                                0.000000077293842676,
                                -0.000000001324976772,
                                0.000000000017648232,
                                -0.000000000000188105,
                                0.000000000000001641,
                                -0.000000000000000011);
                        }
                    }
                }

                // Y0 in this range needs J0 at the same point; J0 with x below 4 takes its own
                // table path, so no asymptotic code runs.
                double j0 = J0(x);
                // Uses the same mapping as J0, x²/8 - 1, so x from 0 to 4 covers -1 to 1.
                double h = Yorder0expansion.ValueAt(x * x / 8.0 - 1.0);

                // The logarithmic term times J0 carries the singular behaviour near zero, and the
                // table value h adds a correction on top of the constant 0.375.
                return (Math.Log(x) - 0.69314718055994529) / 1.57079632679489662 * j0 + 0.375 + h;
            }

            // The asymptotic path runs only while x times this constant stays below one. For a
            // larger x, such as 1e16 where the product is about 2.2, and for positive infinity,
            // the function returns 0 instead.
            if (x * 2.2250738585072014e-16 < 1.0)
            {
                Order0ModulusAndPhase(x, out modulus, out phase);

                // Uses the same modulus and phase as J0 but combines them through HankelSin, so J0
                // and Y0 share one table pair.
                return (0.75 + modulus) / Math.Sqrt(x) *
                    HankelSin(x, phase / x);
            }

            return 0.0;
        }
        #endregion
        
        #region Y1
        /// <summary>
        /// Evaluates the Bessel function of the second kind and order one at x.
        /// </summary>
        /// <param name="x">The x value at which to evaluate the Bessel function.</param>
        /// <returns><c>Y1(x)</c>.</returns>
        public static double Y1(double x)
        {
            double modulus, phase;

            // Returns NaN for negative input, as Y0 does.
            if (x < 0.0)
                return Double.NaN;

            // Below this cutoff negative infinity is returned directly; x = 0 lands here.
            if (x < 3.49492350955726e-308)
                return Double.NegativeInfinity;

            // Closed form for small x. At x = 1e-6 the leading term -2/(π·1e-6) is about -636620,
            // and the log term adds only a tiny correction.
            if (x < 1e-5)
                return -2.0 / (x * Math.PI) + x * (-0.19605709064623894 + 0.31830988618379067 * Math.Log(x));

            if (x < 4.0)
            {
                // Built lazily under lockObject, like the other J and Y tables.
                if (Yorder1expansion == null)
                {
                    lock (lockObject)
                    {
                        if (Yorder1expansion == null)
                        {
                            Yorder1expansion = new ChebyshevSeries(
                                0.032080471006119084,
                                1.262707897433500360,
                                0.006499961899923175,
                                -0.089361645288605050,
                                0.013250881221757096,
                                -0.0008979059119648352,
                                3.647361487958306e-05,
                                -0.000001001374381666,
                                1.99453965739e-08,
                                -3.0230656018e-10,
                                3.60987815e-12,
                                -3.487488e-14,
                                2.7838e-16,
                                -1.86e-18);
                        }
                    }
                }

                // Needs J1 at the same point; J1 for x below 4 stays on its table path.
                double j1 = J1(x);
                double h = Yorder1expansion.ValueAt(x * x / 8.0 - 1.0);

                // The log(x/2) term times J1 holds the logarithmic part, and (0.5 + h)/x supplies
                // the 1/x growth near zero.
                return Math.Log(0.5 * x) * j1 / 1.57079632679489662 + (0.5 + h) / x;
            }

            // Uses the same cutoff as Y0: past it the function returns 0 rather than evaluating
            // the asymptotic form.
            if (x * 2.2250738585072014e-16 < 1.0)
            {
                Order1ModulusAndPhase(x, out modulus, out phase);

                // Reuses J1's modulus and phase; here the HankelCos result is negated, where J1
                // uses HankelSin.
                return -(0.75 + modulus) / Math.Sqrt(x) *
                    HankelCos(x, phase / x);
            }

            return 0.0;
        }
        #endregion

        #region I0
        /// <summary>
        /// Evaluates the modified Bessel function of the first kind and order zero at x.
        /// </summary>
        /// <param name="x">The x value at which to evaluate the Bessel function.</param>
        /// <returns><c>I0(x)</c>.</returns>
        public static double I0(double x)
        {
            // The result depends only on |x|, so I0 is even.
            double absX = Math.Abs(x);

            // Tiny arguments return 1, the value at zero.
            if (absX < 2.9802322387695312e-08)
                return 1.0;

            if (absX <= 3.0)
            {
                // The argument absX²/4.5 - 1 maps 0 to -1 and 3 to 1; absX = 1.5 gives -0.5.
                return 2.75 + bi0Series.ValueAt(absX * absX / 4.5 - 1.0);
            }

            // Above 3 the value is e^|x| times the scaled function, which takes the absolute value
            // itself. Past this cutoff positive infinity is returned without calling I0Scaled.
            if (absX < 708.782712893384)
                return Math.Exp(absX) * I0Scaled(x);
            else
                return Double.PositiveInfinity;
        }
        #endregion

        #region I1
        /// <summary>
        /// Evaluates the modified Bessel function of the first kind and order one at x.
        /// </summary>
        /// <param name="x">The x value at which to evaluate the Bessel function.</param>
        /// <returns><c>I1(x)</c>.</returns>
        public static double I1(double x)
        {
            // Below this threshold I1 is taken as its linear term.
            double thresh = 4.2146848510894035e-08;
            double absX = Math.Abs(x);

            // Zero is handled separately so that the result is exactly zero.
            if (absX == 0.0)
                return 0.0;

            if (absX < thresh)
                return 0.5 * x;

            if (absX <= 3.0)
            {
                // Uses the same mapping as I0, and the leading x factor makes the result odd.
                return x * (0.875 + bi1Series.ValueAt(absX * absX / 4.5 - 1.0));
            }

            // I1Scaled returns a signed result, so the product keeps the sign of x.
            if (absX < 709.782712893384) // Math.Log(Double.MaxValue)
                return Math.Exp(absX) * I1Scaled(x);
            else
                return Double.PositiveInfinity;
        }
        #endregion

        #region K0
        /// <summary>
        /// Evaluates the modified Bessel function of the second kind and order zero at x.
        /// </summary>
        /// <param name="x">The x value at which to evaluate the Bessel function.</param>
        /// <returns><c>K0(x)</c>.</returns>
        public static double K0(double x)
        {
            // Returns NaN for negative input.
            if (x < 0.0)
                return Double.NaN;

            // The tiny-argument form grows like -log x, so x = 0 gives positive infinity through
            // Math.Log(0).
            if (x < 1.4901161193847656e-08)
            {
                return 0.11593151565841245 - Math.Log(x);
            }
            
            if (x <= 2.0)
            {
                // Calls I0 with x at most 2, which stays on I0's table path.
                double i0 = I0(x);
                // The series argument x²/2 - 1 maps 0 to -1 and 2 to 1. The -log term times I0
                // supplies the logarithmic singularity.
                return (-Math.Log(x) + 0.6931471805599453) * i0 +
                    -0.25 + bk0Series.ValueAt(((x * x) / 2.0 - 1.0));
            }

            // Above 2 the value is e^-x times the scaled function. For large x, Math.Exp
            // underflows, so the result goes to zero.
            return Math.Exp(-x) * K0Scaled(x);
        }
        #endregion

        #region K1
        /// <summary>
        /// Evaluates the modified Bessel function of the second kind and order one at x.
        /// </summary>
        /// <param name="x">The x value at which to evaluate the Bessel function.</param>
        /// <returns><c>K1(x)</c>.</returns>
        public static double K1(double x)
        {
            if (x < 0.0)
                return Double.NaN;

            // Below this cutoff positive infinity is returned directly; x = 0 lands here.
            if (x < 4.450147717014402e-308)
                return Double.PositiveInfinity;

            if (x <= 2.0)
            {
                // Calls I1 with x at most 2, which stays on I1's table path.
                double i1 = I1(x);

                // Adds a log term times I1 to a table term divided by x, and the division gives
                // the 1/x growth near zero.
                return (Math.Log(x) - 0.6931471805599453) * i1 +
                    (0.75 + bk1Series.ValueAt(((x * x) / 2.0 - 1.0))) / x;
            }

            // Follows the same pattern as K0: the scaled function times e^-x.
            return Math.Exp(-x) * K1Scaled(x);
        }
        #endregion

        /// <summary>
        /// Computes cos y (sin x + cos x) - sin y (sin x - cos x), which by the angle-sum
        /// identities equals sin(x+y) + cos(x+y), and divides it by the constant. J0 passes y =
        /// phase/x, and Y1 negates the result.
        /// </summary>
        static double HankelCos(double x, double y) {
            double sx = Math.Sin(x);
            double cx = Math.Cos(x);

            double sp = sx + cx;
            double sm = sx - cx;

            double sy = Math.Sin(y);
            double cy = Math.Cos(y);

            return (cy * sp - sy * sm) / 1.4142135623730951;
        }

        /// <summary>
        /// Uses the same sines and cosines as HankelCos, but the combination reduces to sin(x+y) -
        /// cos(x+y) over the same constant. J1 and Y0 call it.
        /// </summary>
        static double HankelSin(double x, double y)
        {
            double sx = Math.Sin(x);
            double cx = Math.Cos(x);

            double sp = sx + cx;
            double sm = sx - cx;

            double sy = Math.Sin(y);
            double cy = Math.Cos(y);

            return (cy * sm + sy * sp) / 1.4142135623730951;
        }

        /// <summary>
        /// The two phase tables are assigned after their modulus tables. The outer null check tests
        /// only the phase field.
        /// </summary>
        static ChebyshevSeries order0ModulusApproximation;
        static ChebyshevSeries order0PhaseApproximation;

        /// <summary>
        /// Fills both outputs from one table pair shared by J0 and Y0. Callers only reach it with x
        /// of at least 4, so the division by x² is never by zero.
        /// </summary>
        static void Order0ModulusAndPhase(double x, out double modulus, out double phase) {
            // Transform x to the interval -1...1
            double transformedX = (32.0 / (x * x)) - 1.0;

            // The inner test checks the modulus field, so a thread that waited on the lock skips
            // the build once another thread has finished it.
            if (order0PhaseApproximation == null) {
                lock (lockObject)
                {
                    if (order0ModulusApproximation == null)
                    {
                        order0ModulusApproximation = new ChebyshevSeries(
                            0.09284961637381645,
                            -0.00142987707403484,
                            0.00002830579271257,
                            -0.00000143300611424,
                            0.00000012028628046,
                            -0.00000001397113013,
                            0.00000000204076188,
                            -0.00000000035399669,
                            0.00000000007024759,
                            -0.00000000001554107,
                            0.00000000000376226,
                            -0.00000000000098282,
                            0.00000000000027408,
                            -0.00000000000008091,
                            0.00000000000002511,
                            -0.00000000000000814,
                            0.00000000000000275,
                            -0.00000000000000096,
                            0.00000000000000034,
                            -0.00000000000000012,
                            0.00000000000000004);
                        order0PhaseApproximation = new ChebyshevSeries(
                            -0.24639163774300119,
                            0.00173709830750896300,
                            -0.00006218363340296800,
                            0.00000436805016574200,
                            -0.00000045609301986900,
                            0.00000006219740010100,
                            -0.00000001030044288900,
                            0.00000000197952677600,
                            -0.00000000042819839600,
                            0.00000000010203584000,
                            -0.00000000002636389800,
                            0.00000000000729793500,
                            -0.00000000000214418800,
                            0.00000000000066369300,
                            -0.00000000000021512600,
                            0.00000000000007265900,
                            -0.00000000000002546500,
                            0.00000000000000922900,
                            -0.00000000000000344800,
                            0.00000000000000132500,
                            -0.00000000000000052200,
                            0.00000000000000021000,
                            -0.00000000000000008700,
                            0.00000000000000003600);
                    }
                }
            }

            // Both tables are evaluated at the same transformed argument; the caller later divides
            // phase by x.
            modulus = order0ModulusApproximation.ValueAt(transformedX);
            phase = order0PhaseApproximation.ValueAt(transformedX);
        }

        /// <summary>
        /// Modulus and phase tables for J1 and Y1, built together on first use with the same field
        /// order and null tests as the order-zero pair.
        /// </summary>
        static ChebyshevSeries order1ModulusApproximation;
        static ChebyshevSeries order1PhaseApproximation;

        /// <summary>
        /// Order-one counterpart of Order0ModulusAndPhase, called by J1 and Y1 for |x| of at least
        /// 4.
        /// </summary>
        static void Order1ModulusAndPhase(double x, out double modulus, out double phase) {
            // Transform x to the interval -1...1
            double transformedX = (32.0 / (x * x)) - 1.0;

            // Tests the phase field, which is assigned after the modulus field below.
            if (order1PhaseApproximation == null)
            {
                lock (lockObject)
                {
                    if (order1ModulusApproximation == null)
                    {
                        order1ModulusApproximation = new ChebyshevSeries(
                            0.10473625109312850,
                            0.00442443893702345,
                            -0.00005661639504035,
                            0.00000231349417339,
                            -0.00000017377182007,
                            0.00000001893209930,
                            -0.00000000265416023,
                            0.00000000044740209,
                            -0.00000000008691795,
                            0.00000000001891492,
                            -0.00000000000451884,
                            0.00000000000116765,
                            -0.00000000000032265,
                            0.00000000000009450,
                            -0.00000000000002913,
                            0.00000000000000939,
                            -0.00000000000000315,
                            0.00000000000000109,
                            -0.00000000000000039,
                            0.00000000000000014,
                            -0.00000000000000005
                            );
                        order1PhaseApproximation = new ChebyshevSeries(
                            0.7406014102631385,
                            -0.0045717556596376900,
                            0.0001198185109643260,
                            -0.0000069645618916480,
                            0.0000006554956214470,
                            -0.0000000840662289450,
                            0.0000000133768865640,
                            -0.0000000024995656540,
                            0.0000000005294951000,
                            -0.0000000001241359440,
                            0.0000000000316564850,
                            -0.0000000000086686400,
                            0.0000000000025237580,
                            -0.0000000000007750850,
                            0.0000000000002495270,
                            -0.0000000000000837730,
                            0.0000000000000292050,
                            -0.0000000000000105340,
                            0.0000000000000039190,
                            -0.0000000000000015000,
                            0.0000000000000005890,
                            -0.0000000000000002370,
                            0.0000000000000000970,
                            -0.0000000000000000400
                            );
                    }
                }
            }

            // Both tables use the same 32/x² - 1 argument as the order-zero pair.
            modulus = order1ModulusApproximation.ValueAt(transformedX);
            phase = order1PhaseApproximation.ValueAt(transformedX);            
        }

        /// <summary>
        /// Evaluates the modified Bessel function of the first kind and order zero times e<sup>-|x|</sup>.
        /// </summary>
        /// <param name="x">The x value at which to evaluate the Bessel function.</param>
        /// <returns><c>e<sup>-|x|</sup>I0(x)</c>.</returns>
        public static double I0Scaled(double x) {
            // Below this threshold the scaled value is taken as 1 - |x|, the linear term of e^-|x|
            // multiplied by I0's value of 1.
            double thresh = 2.9802322387695312e-08;
            double absX = Math.Abs(x);

            if (absX < thresh)
                return 1.0 - absX;

            if (absX <= 3.0)
            {
                // Uses the same table as I0 up to 3, multiplied by e^-|x| here.
                return Math.Exp(-absX) * (2.75 + bi0Series.ValueAt(absX * absX / 4.5 - 1.0));
            }
            
            if (absX <= 8.0)
            {
                // The argument (48/absX - 11)/5 maps absX = 3 to 1 and absX = 8 to -1; absX = 4.8
                // gives -0.2.
                return (0.375 + ai0Series.ValueAt((48.0 / absX - 11.0) / 5.0)) / Math.Sqrt(absX);
            }

            // Beyond 8, the argument 16/absX - 1 runs from 1 at 8 toward -1 as absX grows, so any
            // large finite input stays in range.
            return (0.375 + ai02Series.ValueAt(16.0 / absX - 1.0)) / Math.Sqrt(absX);
        }

        /// <summary>
        /// Evaluates the modified Bessel function of the first kind and order one times e<sup>-|x|</sup>.
        /// </summary>
        /// <param name="x">The x value at which to evaluate the Bessel function.</param>
        /// <returns><c>e<sup>-|x|</sup>I1(x)</c>.</returns>
        public static double I1Scaled(double x) {
            double tresh = 4.2146848510894035e-08;
            double absX = Math.Abs(x);

            // Zero input gives exactly zero.
            if (absX == 0.0)
                return 0.0;

            if (absX < tresh)
                return 0.5 * x;

            if (absX <= 3.0)
            {
                // Uses x rather than absX as the leading factor, so the result takes the sign of x
                // directly.
                return x * Math.Exp(-absX) * (0.875 + bi1Series.ValueAt(absX * absX / 4.5 - 1.0));
            }
            
            if (absX <= 8.0)
            {
                // Uses the same argument mapping as I0Scaled's middle range. The table is
                // evaluated in absX, so the sign is applied afterwards.
                double expr = (0.375 + ai1Series.ValueAt((48.0 / absX - 11.0) / 5.0)) / Math.Sqrt(absX);

                return x > 0 ? expr : -expr;
            }

            // Large-argument table, with the same 16/absX - 1 mapping as ai02Series.
            double expr1 = (0.375 + ai12Series.ValueAt(16.0 / absX - 1.0)) / Math.Sqrt(absX);

            return x > 0 ? expr1 : -expr1;
        }

        /// <summary>
        /// Table for I0 and I0Scaled up to |x| = 3. This and every table below it are built by
        /// field initializers during type initialization rather than lazily.
        /// </summary>
        static ChebyshevSeries bi0Series =
            new ChebyshevSeries(-0.07660547252839145, 1.9273379539938083, 0.22826445869203013,
            0.013048914667072904, 0.0004344270900816487, 0.00000942265768600193,
            0.00000014340062895106, 0.00000000161384906966, 0.0000000000139665004400,
            9.579451e-14, 5.3339e-16,
            2.45e-18);
        /// <summary>
        /// Used by I0Scaled for 3 &lt; |x| ≤ 8.
        /// </summary>
        static ChebyshevSeries ai0Series =
            new ChebyshevSeries(0.07575994494023797, 0.00759138081082334, 0.00041531313389237,
            0.00001070076463439000, -0.00000790117997921000, -0.00000078261435014000,
            0.00000027838499429000, 0.00000000825247260000, -0.00000001204463945000,
            0.00000000155964859000, 0.00000000022925563000, -0.00000000011916228000,
            0.00000000001757854000, 0.00000000000112822000, -0.00000000000114684000,
            0.00000000000027155000, -0.00000000000002415000, -0.00000000000000608000,
            0.00000000000000314000, -0.00000000000000071000, 0.00000000000000007000);
        /// <summary>
        /// Used by I0Scaled for |x| above 8.
        /// </summary>
        static ChebyshevSeries ai02Series =
            new ChebyshevSeries(0.05449041101410882, 0.00336911647825569, 0.00006889758346918000,
            0.00000289137052082000, 0.00000020489185893000, 0.00000002266668991000,
            0.00000000339623203000, 0.00000000049406022000, 0.00000000001188914000,
            -0.00000000003149915000, -0.00000000001321580000, -0.00000000000179419000,
            0.00000000000071801000, 0.00000000000038529000, 0.00000000000001539000,
            -0.00000000000004151000, -0.00000000000000954000, 0.00000000000000382000,
            0.00000000000000176000, -0.00000000000000034000, -0.00000000000000027000,
            0.00000000000000003000);
        /// <summary>
        /// Table for I1 and I1Scaled up to |x| = 3.
        /// </summary>
        static ChebyshevSeries bi1Series =
            new ChebyshevSeries(-0.001971713261099859, 0.4073488766754648, 0.03483899429995946,
            0.001545394556300123, 0.000041888521098377, 0.0000007649026764830000,
            0.0000000100424939240000, 0.0000000000993220770000, 0.0000000000007663800000,
            0.0000000000000047410000, 2.4e-17);
        /// <summary>
        /// Used by I1Scaled for 3 &lt; |x| ≤ 8.
        /// </summary>
        static ChebyshevSeries ai1Series =
            new ChebyshevSeries(-0.02846744181881479, -0.01922953231443221, -0.00061151858579437,
            -0.0000206997125335, 0.0000085856191458100, 0.0000010494982467100,
            -0.0000002918338918400, -0.00000001559378146000, 0.00000001318012367000,
            -0.00000000144842341000, -0.0000000002908512200, 0.0000000001266388900,
            -0.00000000001664947000, -0.00000000000166665000, 0.0000000000012426000,
            -0.00000000000027315000, 0.00000000000002023000, 7.3e-15,
            -0.00000000000000333000, 0.00000000000000071000, -0.00000000000000006000);
        /// <summary>
        /// Used by I1Scaled for |x| above 8.
        /// </summary>
        static ChebyshevSeries ai12Series =
            new ChebyshevSeries(0.02857623501828014, -0.00976109749136147, -0.00011058893876263,
            -0.00000388256480887, -0.00000025122362377, -0.0000000263146884700,
            -0.0000000038353803900, -0.0000000005589743300, -0.00000000001897495000,
            0.0000000000325260200, 0.0000000000141258000, 0.0000000000020356400,
            -0.00000000000071985000, -0.00000000000040836000, -0.00000000000002101000,
            0.00000000000004273000, 0.00000000000001041000, -0.00000000000000382000,
            -0.00000000000000186000, 0.00000000000000033000, 0.00000000000000028000,
            -0.00000000000000003000);
        /// <summary>
        /// Used by K0 and K0Scaled for x up to 2, at the argument x²/2 - 1.
        /// </summary>
        static ChebyshevSeries bk0Series =
            new ChebyshevSeries(-0.035327393233902770, 0.344289899924628500, 0.035979936515361500,
            0.001264615411446926, 0.00002286212103119451, 0.000000253479107902610,
            0.0000000019045163772200, 0.0000000000103496952500, 0.0000000000000425981600,
            1.3744e-16, 3.5e-19);
        /// <summary>
        /// Used by K0Scaled for 2 &lt; x ≤ 8, at the argument (16/x - 5)/3.
        /// </summary>
        static ChebyshevSeries ak0Series =
            new ChebyshevSeries(-0.07643947903327941, -0.02235652605699819, 0.00077341811546938,
            -0.00004281006688886, 0.00000308170017386, -0.0000002639367222,
            0.0000000256371303600, -0.0000000027427055400, 0.0000000003169429600,
            -0.0000000000390235300, 0.0000000000050680400, -0.0000000000006889500,
            0.0000000000000974400, -0.0000000000000142700, 0.0000000000000021500,
            -0.0000000000000003300, 5e-17);
        /// <summary>
        /// Used by K0Scaled for x above 8.
        /// </summary>
        static ChebyshevSeries ak02Series =
            new ChebyshevSeries(-0.012018698263075920, -0.009174852691025690, 0.000144455093177500,
            -0.000004013614175430, 0.000000156783181080, -0.000000007770110430,
            0.000000000461118250, -0.000000000031585920, 0.000000000002435010,
            -0.000000000000207430, 0.000000000000019250, -0.000000000000001920,
            0.000000000000000200, -0.000000000000000020);
        /// <summary>
        /// Used by K1 and K1Scaled for x up to 2.
        /// </summary>
        static ChebyshevSeries bk1Series =
            new ChebyshevSeries(0.025300227338947770, -0.353155960776544900, -0.122611180822657150,
            -0.006975723859639864, -0.00017302889575130520, -0.0000024334061415659000,
            -0.0000000221338763073000, -0.0000000001411488392000, -0.0000000000006666901,
            -0.0000000000000024274, -0.0000000000000000070);
        /// <summary>
        /// Used by K1Scaled for 2 &lt; x ≤ 8.
        /// </summary>
        static ChebyshevSeries ak1Series =
            new ChebyshevSeries(0.2744313406973883, 0.07571989953199368, -0.0014410515564754,
            0.0000665011695512500, -0.0000043699847095200, 0.0000003540277499700,
            -0.0000000331116377900, 0.0000000034459775800, -0.0000000003898932300,
            0.0000000000472081900, -0.0000000000060478300, 0.0000000000008128400,
            -0.0000000000001138600, 0.0000000000000165400, -0.0000000000000024800,
            0.0000000000000003800, -6e-17);
        /// <summary>
        /// Used by K1Scaled for x above 8.
        /// </summary>
        static ChebyshevSeries ak12Series =
            new ChebyshevSeries(0.063793083437390010, 0.028328878130497210, -0.000247537067390520,
            0.0000057719724516000, -0.0000002068939219500, 0.0000000097399834400,
            -0.0000000005585336100, 0.0000000000373299600, -0.0000000000028250500,
            0.0000000000002372000, -0.0000000000000217600, 0.0000000000000021500,
            -0.0000000000000002200, 2e-17);

        static object lockObject = new object();

        /// <summary>
        /// Evaluates the modified Bessel function of the second kind and order zero times e<sup>|x|</sup>.
        /// </summary>
        /// <param name="x">The x value at which to evaluate the Bessel function.</param>
        /// <remarks>K<sub>0</sub>(x) is defined only for positive arguments.  For negative arguments,
        /// NaN is returned.</remarks>
        /// <returns>e<sup>|x|</sup>K<sub>0</sub>(x).</returns>
        public static double K0Scaled(double x) {
            // Returns NaN for negative input.
            if (x < 0.0)
                return Double.NaN;

            // Multiplies K0's small-argument expression by (1 - x). At x = 0 the logarithm still
            // drives the result to positive infinity.
            if (x < 1.4901161193847656e-08)
                return (x - 1.0) * (-0.115931515658412450 + Math.Log(x));

            // Applies e^x to the same expression as K0's middle branch. The I0 call, with x at
            // most 2, does not reach back into the scaled functions.
            if (x <= 2.0)
                return Math.Exp(x) * ((-Math.Log(x) + 0.6931471805599453) * I0(x) + -0.25 + bk0Series.ValueAt(((x * x) / 2.0 - 1.0)));

            // The argument (16/x - 5)/3 maps x = 2 to 1 and x = 8 to -1; x = 4 gives -1/3.
            if (x <= 8.0)
                return (1.25 + ak0Series.ValueAt((16.0 / x - 5.0) / 3.0)) / Math.Sqrt(x);

            // Above 8, the argument 16/x - 1 maps x = 8 to 1 and tends to -1 as x grows.
            return (1.25 + ak02Series.ValueAt(16.0 / x - 1.0)) / Math.Sqrt(x);
        }

        /// <summary>
        /// Evaluates the modified Bessel function of the second kind and order one times e<sup>|x|</sup>.
        /// </summary>
        /// <param name="x">The x value at which to evaluate the Bessel function.</param>
        /// <returns>e<sup>|x|</sup>K<sub>1</sub>(x).</returns>
        public static double K1Scaled(double x) {
            if (x < 0.0)
                return Double.NaN;

            // Only zero and the smallest subnormal return positive infinity here, a lower cutoff
            // than K1 uses.
            if (x < 2 * Double.Epsilon)
                return Double.PositiveInfinity;

            // Applies e^x to K1's middle-range expression; I1 with x at most 2 stays on its table
            // path.
            if (x <= 2.0)
                return Math.Exp(x) * ((Math.Log(x) - 0.6931471805599453) * I1(x) +
                    (0.75 + bk1Series.ValueAt(((x * x) / 2.0 - 1.0))) / x);

            // Uses the same mapping as K0Scaled's middle range.
            if (x <= 8.0)
                return (1.25 + ak1Series.ValueAt((16.0 / x - 5.0) / 3.0)) / Math.Sqrt(x);

            // Above 8, uses the same 16/x - 1 mapping as K0Scaled.
            return (1.25 + ak12Series.ValueAt(16.0 / x - 1.0)) / Math.Sqrt(x);
        }
    }
}
