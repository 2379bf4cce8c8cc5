using System;

using Extreme.Mathematics;
using Extreme.Statistics.Distributions;
using Extreme.DataAnalysis;

namespace Extreme.Statistics
{
    /// <summary>
    /// Represents a kernel function as used in kernel smoothing and density estimation.
    /// </summary>
    public class Kernel
    {
        #region Private fields

        /// <summary>
        /// support is the interval used for integration; domain is where the function is defined.
        /// They differ only for unbounded kernels.
        /// </summary>
        private Interval<double> support;
        private Interval<double> domain;
        private Func<double, double> kernelFunction;
        private double norm;
        // Order of the kernel.
        private int order;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new Kernel.
        /// </summary>
        /// <param name="kernelFunction">The kernel function.</param>
        /// <param name="norm">The normalization constant; NaN to compute it.</param>
        /// <param name="order">The order of the kernel.</param>
        /// <param name="domain">The interval over which the kernel function is defined.</param>
        public Kernel(Func<double, double> kernelFunction, Interval<double> domain,
            double norm = double.NaN, int order = 2)
        {
            // A NaN norm is not computed here; it is integrated on first read of
            // NormalizationConstant.
            this.kernelFunction = kernelFunction;
            this.norm = norm;
            this.order = order;
            support = this.domain = domain;
        }

        /// <summary>
        /// Kernel on [-1, 1] with norm 1 and both moments supplied, so none of the lazy integrals
        /// ever run.
        /// </summary>
        internal Kernel(Func<double, double> kernelFunction, double m, double m0)
        {
            this.kernelFunction = kernelFunction;
            norm = 1.0;
            order = 2;

            domain = support = new Interval<double>(-1.0, 1.0);
            this.bkDensityMean = m;
            this.bkDensityMeanSquare = m0;
        }

        internal Kernel(Func<double, double> kernelFunction, Interval<double> domain, double m, double m0, bool unbounded)
        {
            this.kernelFunction = kernelFunction;
            norm = 1.0;
            order = 2;
            // Unbounded kernels integrate over the whole real line, while domain keeps the given
            // interval.
            if (unbounded)
            {
                support = new Interval<double>(double.NegativeInfinity, double.PositiveInfinity);
                this.domain = domain;
            }
            else
            {
                support = this.domain = domain;
            }
            this.bkDensityMean = m;
            this.bkDensityMeanSquare = m0;
        }

        #endregion
        #region Public members
        /// <summary>
        /// Gets the interval over which the kernel function is defined.
        /// </summary>
        public Interval<double> Support
        {
            get { return support; }
        }
        internal Interval<double> AxisBounds
        {
            get { return domain; }
        }

        private double bkDensityMean = Double.NaN;

        /// <summary>
        /// Integral of the squared normalized kernel over the support. The result is cached, with
        /// NaN meaning not yet computed.
        /// </summary>
        private double BkDensityMean()
        {
            if (Elementary.IsNaN(this.bkDensityMean))
            {
                double nom = NormalizationConstant;
                this.bkDensityMean =
                    FunctionMath.Integrate(x =>
                        Elementary.Pow(
                            nom * this.kernelFunction(x), 2),
                        this.support);
            }
            return this.bkDensityMean;
        }

        private double bkDensityMeanSquare = Double.NaN;

        /// <summary>
        /// Second moment of the normalized kernel, the integral of x squared times the weight. It
        /// is cached like the mean.
        /// </summary>
        private double BkDensityMeanSquare()
        {
            if (Elementary.IsNaN(this.bkDensityMeanSquare))
            {
                double nom = NormalizationConstant;
                this.bkDensityMeanSquare =
                    FunctionMath.Integrate(x =>
                            x * x * nom * this.kernelFunction(x),
                        this.support);
            }
            return this.bkDensityMeanSquare;
        }

        /// <summary>
        /// Gets the density constant for normality assumptions.
        /// </summary>
        public double GetNormalReferenceConstant()
        {
            // The formula below assumes a second-order kernel.
            if (order != 2)
            {
                throw new NotSupportedException("This operation is only supported on kernels of order 2.");
            }
            if (Elementary.IsNaN(this.bkDensityNR))
            {
                // With order 2 this is 2 * (sqrt(pi) * R / (12 * mu2^2))^(1/5), since 2!^3 = 8 and
                // 2*2*4! = 96. Here R is BkDensityMean and mu2 is BkDensityMeanSquare.
                this.bkDensityNR = 2
                    * Math.Pow(
                        Math.Sqrt(Math.PI)
                        * Elementary.Pow(Special.Factorial(order), 3)
                        * BkDensityMean() 
                        / (2 * order * Special.Factorial(2 * order)
                        * Elementary.Pow(BkDensityMeanSquare(), 2)),
                    1.0 / (2 * order + 1));
            }
            return this.bkDensityNR;
        }

        /// <summary>
        /// Gets the normalization constant for the kernel. It is defaulted to one.
        /// </summary>
        /// <value>The normalization constant.</value>
        public double NormalizationConstant
        {
            get
            {
                if (Elementary.IsNaN(norm))
                {
                    // Scales the kernel so its weights integrate to 1 over the support. For
                    // example, K = 1 on [-1, 1] integrates to 2, which gives a norm of 0.5.
                    norm = 1 / FunctionMath.Integrate(kernelFunction, support);
                }
                return norm;
            }
        }
        private double bkDensityNR = Double.NaN;

        /// <summary>
        /// Gets the kernel function.
        /// </summary>
        public Func<double, double> KernelFunction
        {
            get { return kernelFunction; }
        }
        /// <summary>
        /// Evaluates the KernelFunction.
        /// </summary>
        /// <param name="x">The point at which to evaluate the kernel.</param>
        public double Weight(double x)
        {
            // The weight is the raw kernel value times the normalization constant, which is
            // computed on first use.
            return NormalizationConstant * kernelFunction(x);
        }
        #endregion

    }
}
