/*
 * Base for pricing strategies; subclasses supply candidate selection and a ratio test, both
 * reading a SimplexProgram basis.
 */
using System;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme
{
    internal abstract class PricingProgram
    {
        internal YO lp;

        /// <summary>
        /// Critical tolerance for Double
        /// </summary>
        internal Double DOUBLETOLERANCE = 1e-9;

        /// <summary>
        /// Singularity tolerance for checking the pivot for singularity
        /// </summary>
        internal Double SINGULARITYTOLERANCE = 1e-7;

        protected PricingProgram(YO lp) { this.lp = lp; }

        public abstract Int32 SelectCandidate(SimplexProgram basis, Int32 nVarying, out KN status);

        public abstract Int32 RatioTest(SimplexProgram basis, KN sign, Double valOut,
            DenseVector<Double> cBasic, SparseVector<Double> workArray, out Double valIn);

        /// <summary>
        /// MemberwiseClone copies fields shallowly, so the tolerance values are copied while any
        /// reference fields of a subclass stay shared; only lp is rebound.
        /// </summary>
        public virtual PricingProgram Clone(YO lp)
        {
            PricingProgram clone = (PricingProgram)MemberwiseClone();
            clone.lp = lp;
            return clone;
        }
    }
}
