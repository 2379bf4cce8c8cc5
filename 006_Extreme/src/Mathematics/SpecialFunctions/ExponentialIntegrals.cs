/*
 * Evaluates the sine, cosine and exponential integrals by splitting the argument range into
 * intervals, each with its own Chebyshev series. An affine or reciprocal map sends each interval
 * onto [-1, 1] before ValueAt is called. Each series is created on first use and kept in a static
 * field. Si and Ci share AsymptoticFGSeries for arguments above 4, combining its auxiliary f and g
 * with sine and cosine. E1, ExponentialIntegral and LogarithmicIntegral all go through InternalE1
 * with sign changes. The E1 series are built under a double-checked lock; the f, g, Si and Ci
 * series are built without one.
 */
using System;
using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics.SpecialFunctions
{
    /// <summary>
    /// A class that provides functions for evaluating exponential integrals.
    /// </summary>
    public static class ExponentialIntegrals
    {
        /// <summary>
        /// Each field holds the series for one argument interval and stays null until the first
        /// call that falls in that interval.
        /// </summary>
        static ChebyshevSeries fExpansion1;
        static ChebyshevSeries fExpansion2;

        static ChebyshevSeries gExpansion1;
        static ChebyshevSeries gExpansion2;

        static ChebyshevSeries siExpansion;
        static ChebyshevSeries ciExpansion;

        static ChebyshevSeries E1Expansion1;
        static ChebyshevSeries E1Expansion2;
        
        static ChebyshevSeries AsymptoticE1Expansion1;
        static ChebyshevSeries AsymptoticE1Expansion2;
        static ChebyshevSeries AsymptoticE1Expansion3;
        static ChebyshevSeries AsymptoticE1Expansion4;

        /// <summary>
        /// Evaluated as part of the class's static field initialization; the result is stored but
        /// not read by any member here.
        /// </summary>
        static bool verified = License.Verify();

        /// <summary>
        /// Both callers pass only x &gt; 4. The first branch covers x up to about 7.07, the second
        /// x up to 2^26, and beyond that only the leading terms 1/x and 1/x² remain.
        /// </summary>
        static void AsymptoticFGSeries(double x, out double f, out double g)
        {
            double xsq = x * x;
            if (x <= 7.0710678118654755)
            {
                // Both series for this interval are created together behind this single null test,
                // without a lock.
                if (gExpansion1 == null)
                {
                    fExpansion1 = new ChebyshevSeries(new double[] {
                        -0.11910819690513635,
                        -0.024782314499623623,
                        0.001191028145335782,
                        -0.00009270277143885620,
                        0.000009337314156827100,
                        -0.000001105828782055700,
                        0.000000146477207146,
                        -0.0000000210694496288,
                        0.00000000322934923670,
                        -0.000000000520652961800,
                        0.0000000000874878885,
                        -0.0000000000152176187,
                        2.7257192e-12,
                        -5.007053e-13,
                        9.40241e-14,
                        -1.80014E-14,
                        3.5063e-15,
                        -6.935e-16,
                        1.391e-16,
                        -2.82e-17
                    });

                    gExpansion1 = new ChebyshevSeries(new double[] {
                        -0.3040578798253496,
                        -0.05668909845971206,
                        0.0039046158173275643,
                        -0.0003746075959202261,
                        4.35431556559844e-05,
                        -5.7417294453025e-06,
                        8.282552104503e-07,
                        -1.278245892595e-07,
                        0.000000020797835294900,
                        -3.53132059220e-9,
                        6.2108242360e-10,
                        -1.125215474e-10,
                        2.09088918e-11,
                        -3.9715832e-12,
                        7.690431e-13,
                        -1.514697e-13,
                        3.02892e-14,
                        -6.14e-15,
                        1.2601e-15,
                        -2.615e-16,
                        5.48e-17
                    });
                }

                // For x in [4, 7.07], 1/x² runs from 1/16 = 50/800 down to 1/50 = 16/800. The map
                // (1/x² - 33/800)/(17/800) therefore sends it onto 1 down to -1.
                f = (1.0 + fExpansion1.ValueAt(
                    (1.0 / xsq - 33.0 / 800.0) / (17.0 / 800.0))) / x;

                g = (1.0 + gExpansion1.ValueAt((1.0 / xsq - 33.0 / 800.0) /
                    (17.0 / 800.0))) / xsq;
            }
            else if (x * Math.Pow(2, -26) <= 1.0)
            {
                if (gExpansion2 == null)
                {
                    fExpansion2 = new ChebyshevSeries(new double[] {
                        -0.03484092538970132,
                        -0.01668422056779597,
                        0.0006752901241237738,
                        -5.35066622544701e-05,
                        0.000006269342177900700,
                        -9.526638801991e-07,
                        1.745629224251e-07,
                        -3.68795403065e-08,
                        8.7202677705e-9,
                        -2.26019703920e-9,
                        0.0000000006324624977,
                        -1.88891188900e-10,
                        5.96774674e-11,
                        -1.98044313e-11,
                        6.8641396e-12,
                        -2.473102e-12,
                        9.22636e-13,
                        -3.552364e-13,
                        1.407606e-13,
                        -5.72623e-14,
                        2.38654e-14,
                        -1.01714e-14,
                        4.4259e-15,
                        -1.9634e-15,
                        8.868e-16,
                        -4.074e-16,
                        1.901e-16,
                        -9e-17,
                        4.32e-17
                    });

                    gExpansion2 = new ChebyshevSeries(new double[] {
                        -0.09673293675324322,
                        -0.045207790795745990,
                        0.0028190005352706523,
                        -0.000289916774075916,
                        4.07444664601121e-05,
                        -7.1056382192354e-06,
                        0.000001453472316301900,
                        -0.000000336411651250300,
                        0.000000085977436788600,
                        -2.38437656302e-08,
                        7.083190634e-09,
                        -2.2318068154e-09,
                        7.401087359e-10,
                        -2.567171162e-10,
                        9.26707021e-11,
                        -3.46693311e-11,
                        1.33950573e-11,
                        -5.3290754e-12,
                        2.1775312e-12,
                        -9.118621e-13,
                        3.905864e-13,
                        -1.708459e-13,
                        7.62015e-14,
                        -3.46151e-14,
                        1.59996e-14,
                        -7.5213e-15,
                        3.597e-15,
                        -1.753e-15,
                        8.738e-16,
                        -4.487e-16,
                        2.397e-16,
                        -1.347e-16,
                        8.01e-17,
                        -5.01e-17
                    });
                }

                // For x from about 7.07 to 2^26, 100/x² - 1 runs from 1 down to just above -1.
                f = (1.0 + fExpansion2.ValueAt(100.0 / xsq - 1.0)) / x;
                g = (1.0 + gExpansion2.ValueAt(100.0 / xsq - 1.0)) / xsq;
            }
            else
            {
                // Double.Epsilon is the smallest positive double, so for any finite x the product
                // stays below 1 and f = 1/x. Only positive infinity gives f = 0. The g test
                // likewise falls back to 0 once x times its threshold reaches 1.
                f = x * System.Double.Epsilon < 1.0 ? 1.0 / x : 0.0;
                g = x * 2.225073858507201e-162 < 1.0 ? 1.0 / xsq : 0.0;
            }
        }

        static double Si(double x)
        {
            double ax = Math.Abs(x);
            // Below this tiny magnitude the argument itself is returned, as the series correction
            // is negligible there.
            if (ax < 1.4901161193847656e-8)
            {
                return x;
            }
            if (ax <= 4.0)
            {
                if (siExpansion == null)
                {
                    siExpansion = new ChebyshevSeries(new double[] {
                        -0.131564659818484200,
                        -0.2776578526973602,
                        0.03544140548666592,
                        -0.002563163144793398,
                        0.0001162365390497009,
                        -3.5904327241606e-06,
                        8.02342123706e-08,
                        -1.3562997693e-09,
                        1.79440722e-11,
                        -1.908387e-13,
                        1.667E-15,
                        -1.22e-17
                    });
                }
                // For |x| ≤ 4, x² lies in [0, 16], so (x² - 8)/8 lies in [-1, 1]. Multiplying by x
                // keeps the result odd in x.
                return x * (0.75 + siExpansion.ValueAt((x * x - 8.0) * 0.125));
            }
            double f, g;
            AsymptoticFGSeries(ax, out f, out g);
            // f and g are computed for |x|, and the sign is restored afterwards, so Si(-x) =
            // -Si(x).
            double result = Math.PI / 2.0 - f * Math.Cos(ax) - g * Math.Sin(ax);
            if (x < 0.0) return -result;
            return result;
        }

        static double Ci(double x)
        {
            // Negative arguments give NaN and zero gives -∞, matching the logarithmic singularity.
            if (x < 0.0)
            {
                return Double.NaN;
            }
            if (x == 0.0) 
            {
                return Double.NegativeInfinity;
            }
            if (x <= 1.4901161193847656e-8)
            {
                // For tiny positive x only the constant plus log x is returned.
                return 0.5772156649015329 + Math.Log(x);
            }
            else if (x <= 4.0)
            {
                if (ciExpansion == null)
                {
                    ciExpansion = new ChebyshevSeries(new double[] {
                        -0.34004281856055363,
                        -1.0330216640117746,
                        0.19388222659917081,
                        -0.019182604360198658,
                        0.0011078925258478497,
                        -4.157234558247209e-05,
                        1.09278524300229e-06,
                        -2.123285954183e-08,
                        3.1733482164e-10,
                        -3.76141548e-12,
                        3.622653e-14,
                        -2.8912e-16,
                        1.94e-18
                    });
                }

                // Uses the same (x² - 8)/8 map as Si onto [-1, 1], added to log x - 0.5.
                return Math.Log(x) - 0.5 + ciExpansion.ValueAt(
                    (x * x - 8.0) * 0.125);
            }
            else
            {
                double f, g;
                AsymptoticFGSeries(x, out f, out g);
                return f * Math.Sin(x) - g * Math.Cos(x);
            }
        }

        /// <summary>
        /// Evaluates E1 piecewise over six intervals bounded by -xLimit, -10, -4, -1, 1, 4 and
        /// xLimit. Each interval has its own lazily created series and argument map, and values
        /// outside the outer limits get fixed results.
        /// </summary>
        public static double InternalE1(double x)
        {
            double x1 = 744.4400719213812;
            // With the code's x1 this gives xLimit ≈ 744.44 - 6.61 ≈ 737.8. Arguments beyond
            // ±xLimit are handled without any series.
            double xLimit = x1 - Math.Log(x1);
            
            if (x < -xLimit)
            {
                // Below -xLimit the result is -∞ rather than a finite value.
                return Double.NegativeInfinity;
            }

            if (x <= -10.0)
            {
                if (AsymptoticE1Expansion1 == null)
                {
                    lock (lockObject)
                    {
                        // The second null test inside the lock stops two threads that both saw
                        // null from each building the series. The same pattern repeats for the
                        // other five series in this method.
                        if (AsymptoticE1Expansion1 == null)
                        {
                            AsymptoticE1Expansion1 = new ChebyshevSeries(new double[] {
                                0.121503239716065790,
                                -0.06508877851355015,
                                0.00489765135745967,
                                -0.000649237843027216,
                                9.3840434587471e-05,
                                0.0000004202363808820,
                                -0.000008113374735904,
                                0.000002804247688663,
                                0.0000000564871644410,
                                -3.4480917445e-07,
                                5.8209273578e-08,
                                3.8711426349e-08,
                                -1.2453235014e-08,
                                -5.118504888e-09,
                                2.148771527e-09,
                                8.68459898e-10,
                                -3.43650105e-10,
                                -1.79796603e-10,
                                4.744206e-11,
                                4.0423282e-11,
                                -3.543928e-12,
                                -8.853444e-12,
                                -9.60151e-13,
                                1.692921e-12,
                                6.0799e-13,
                                -2.24338e-13,
                                -2.00327e-13,
                                -6.246e-15,
                                4.5571e-14,
                                1.6383e-14,
                                -5.561e-15,
                                -6.074e-15,
                                -8.62e-16,
                                1.223e-15,
                                7.16e-16,
                                -2.4e-17,
                                -2.01e-16,
                                -8.2e-17,
                                1.7e-17
                            });
                        }
                    }
                }

                // 20/x + 1 sends x = -10 to -1, and tends to 1 as x decreases. At x ≈ -737.8 it is
                // about 0.973.
                return (Math.Exp(-x) / x) *
                    (1.0 + AsymptoticE1Expansion1.ValueAt(20.0 / x + 1.0));
            }

            if (x <= -4.0)
            {
                if (AsymptoticE1Expansion2 == null)
                {
                    lock (lockObject)
                    {
                        if (AsymptoticE1Expansion2 == null)
                        {
                            AsymptoticE1Expansion2 = new ChebyshevSeries(new double[] {
                                0.58241749513472670,
                                -0.1583488509057827400,
                                -0.006764275590323141,
                                0.005125843950185725,
                                0.000435232492169391,
                                -0.000143613366305483,
                                -0.000041801320556301,
                                -0.00000271339575864,
                                0.0000011513819136470,
                                4.20650022012e-07,
                                6.6581901391e-08,
                                6.62143777e-10,
                                -2.84410487e-09,
                                -9.40724197e-10,
                                -1.77476602e-10,
                                -1.5830222e-11,
                                2.905732e-12,
                                1.769356e-12,
                                4.92735e-13,
                                9.3709e-14,
                                1.0707e-14,
                                -5.37e-16,
                                -7.16e-16,
                                -2.44e-16,
                                -5.8e-17
                            });
                        }
                    }
                }

                // (40/x + 7)/3 sends x = -10 to 1 and x = -4 to -1.
                return (Math.Exp(-x) / x) *
                    (1.0 + AsymptoticE1Expansion2.ValueAt((40.0 / x + 7.0) / 3.0));
            }

            if (x <= -1.0)
            {
                if (E1Expansion1 == null)
                {
                    lock (lockObject)
                    {
                        if (E1Expansion1 == null)
                        {
                            E1Expansion1 = new ChebyshevSeries(new double[] {
                                -16.113461655571495,
                                7.79407277874268,
                                -1.955405818863142,
                                0.373372938662779430,
                                -0.05692503191092902,
                                0.0072110777696600915,
                                -0.0007810490144984159,
                                0.00007388093356262168,
                                -6.2028618758082e-06,
                                4.6816002303176e-07,
                                -3.209288853329e-08,
                                2.01519974874e-09,
                                -1.16736868160e-10,
                                6.27627066e-12,
                                -3.1481541e-13,
                                1.479904e-14,
                                -6.5457e-16,
                                2.733e-17,
                                -1.08e-18
                            });
                        }
                    }
                }

                // (2x + 5)/3 sends x = -4 to -1 and x = -1 to 1. The logarithmic term is taken of
                // |x| because x is negative here.
                return -Math.Log(Math.Abs(x)) +
                    E1Expansion1.ValueAt((2.0 * x + 5.0) / 3.0);
            }

            if (x <= 1.0)
            {
                if (E1Expansion2 == null)
                {
                    lock (lockObject)
                    {
                        if (E1Expansion2 == null)
                        {
                            E1Expansion2 = new ChebyshevSeries(new double[] {
                                -0.0373902147922027940,
                                0.042723986062209576,
                                -0.1303182079849700400,
                                0.01441912402469889,
                                -0.0013461707805106802,
                                0.0001073102925306378,
                                -7.42999951611943e-06,
                                4.5377325690753e-07,
                                -2.47641721139e-08,
                                1.22076581374e-09,
                                -5.48514148e-11,
                                2.26362142e-12,
                                -8.635897e-14,
                                3.06291e-15,
                                -1.0148e-16,
                                3.15e-18
                            });
                        }
                    }
                }

                // On [-1, 1] the series takes x directly. At x = 0, -Math.Log(0) is +∞, so the
                // result is +∞; the public wrappers screen out zero before calling.
                return -Math.Log(Math.Abs(x)) - 0.6875 + x +
                    E1Expansion2.ValueAt(x);
            }

            if (x <= 4.0)
            {
                if (AsymptoticE1Expansion3 == null)
                {
                    lock (lockObject)
                    {
                        if (AsymptoticE1Expansion3 == null)
                        {
                            AsymptoticE1Expansion3 = new ChebyshevSeries(new double[] {
                                -0.605773246640603500,
                                -0.1125352434836609000,
                                0.013432266247902778,
                                -0.001926845187381145,
                                0.000309118337720603,
                                -5.3564132129618e-05,
                                9.827812880247e-06,
                                -1.885368984916e-06,
                                0.000000374943193568,
                                -7.682345587e-08,
                                1.6143270567e-08,
                                -3.466802211e-09,
                                7.58754209e-10,
                                -1.68864333e-10,
                                3.8145706e-11,
                                -8.733026e-12,
                                2.023672e-12,
                                -4.74132e-13,
                                1.12211e-13,
                                -2.6804e-14,
                                6.457e-15,
                                -1.568e-15,
                                3.83e-16,
                                -9.4e-17,
                                2.3e-17
                            });
                        }
                    }
                }

                // (8/x - 5)/3 sends x = 1 to 1 and x = 4 to -1.
                return (Math.Exp(-x) / x) * (1.0 +
                    AsymptoticE1Expansion3.ValueAt((8.0 / x - 5.0) / 3.0));
            }

            if (x <= xLimit)
            {
                if (AsymptoticE1Expansion4 == null)
                {
                    lock (lockObject)
                    {
                        if (AsymptoticE1Expansion4 == null)
                        {
                            AsymptoticE1Expansion4 = new ChebyshevSeries(new double[] {
                                -0.1892918000753017000,
                                -0.0864811785525987100,
                                0.0072241015437465900,
                                -0.00080975594575573,
                                0.00010999134432661,
                                -1.717332998937e-05,
                                2.98562751447e-06,
                                -5.6596491457e-07,
                                1.1526808397e-07,
                                -2.49503044e-08,
                                5.6923242e-09,
                                -1.35995766e-09,
                                3.3846628e-10,
                                -8.737853e-11,
                                2.331588e-11,
                                -6.41148e-12,
                                1.81224e-12,
                                -5.2538e-13,
                                1.5592e-13,
                                -4.729e-14,
                                1.463e-14,
                                -4.61e-15,
                                1.48e-15,
                                -4.8e-16,
                                1.6e-16,
                                -5e-17
                            });
                        }
                    }
                }

                // 8/x - 1 sends x = 4 to 1 and approaches -1 as x grows toward xLimit.
                return (Math.Exp(-x) / x) * (1.0 +
                    AsymptoticE1Expansion4.ValueAt(8.0 / x - 1.0));
            }

            // Reached for x above xLimit. NaN also lands here, since every comparison above is
            // false for NaN, so a NaN argument yields 0.
            return 0.0;
        }

        /// <summary>
        /// Shared lock for the lazy creation of the six series in InternalE1.
        /// </summary>
        static object lockObject = new object();
        
        /// <summary>
        /// Computes the cosine integral, i.e. the antiderivative of the 
        /// cosine function up to a constant.
        /// </summary>
        /// <param name="x">The value at which to evaluate the cosine integral.</param>
        /// <returns>The value of the cosine integral at the specified point.</returns>
        public static double CosineIntegral(double x)
        {
            return Ci(x);
        }


        /// <summary>
        /// Computes the sine integral, i.e. the antiderivative of the 
        /// sine function up to a constant.
        /// </summary>
        /// <param name="x">The value at which to evaluate the sine integral.</param>
        /// <returns>The value of the sine integral at the specified point.</returns>
        public static double SineIntegral(double x)
        {
            return Si(x);
        }


        /// <summary>
        /// Computes the exponential integral. The exponential integral has a logarithmic
        /// singularity at x = 0.
        /// </summary>
        /// <param name="x">The value at which to evaluate the exponential integral.</param>
        /// <returns>The value of the exponential integral at the specified point.</returns>
        public static double ExponentialIntegral(double x)
        {
            // Computed as -E1(-x). For x = 1, InternalE1(-1) takes the [-4, -1] branch, where
            // (2·(-1) + 5)/3 = 1.
            if (x == 0.0) return Double.NaN;
            return -InternalE1(-x);
        }


        /// <summary>
        /// Computes the exponential integral E1.
        /// </summary>
        /// <param name="x">The value at which to evaluate E1.</param>
        /// <returns>The value of E1 at the specified argument.</returns>
        public static double E1(double x)
        {
            // Zero is turned into NaN here before InternalE1, which would otherwise return +∞.
            if (x == 0.0) return Double.NaN;
            return InternalE1(x);
        }


        /// <summary>
        /// Computes the logarithmic integral.
        /// </summary>
        /// <param name="x">The value at which to evaluate the logarithmic integral.</param>
        /// <returns>The value of the logarithmic integral at the specified point.</returns>
        public static double LogarithmicIntegral(double x)
        {
            if (x <= 0.0) return Double.NaN;
            // Computed through -E1(-ln x). At x = 1, ln x = 0, InternalE1(0) returns +∞, and the
            // result is -∞.
            return -InternalE1(-Math.Log(x));
        }
    }
}
