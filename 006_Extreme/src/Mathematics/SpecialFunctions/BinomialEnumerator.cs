#region Using directives

using System.Collections;
using System.Collections.Generic;

#endregion

namespace Extreme.Mathematics.SpecialFunctions
{
    /// <summary>
    /// Provides an enumerator over coefficients of the binomial.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The enumerator enumerates coefficients of the polynomial
    /// </para>
    /// <img src="Images/Expressions/BinomialPolynomial1.png"/>
    /// </remarks>
    public class BinomialEnumerator : IEnumerator
    {
        /// <summary>
        /// k is -1 and currentValue is C(n, 0) = 1 before the first MoveNext.
        /// </summary>
        private int n;
        private int k;
        private double currentValue;

        public BinomialEnumerator(int degree)
        {
            this.n = degree;
            Reset();
        }

        public void Reset()
        {
            k = -1;
            currentValue = 1;
        }

        public bool MoveNext()
        {
            if (k >= n) return false;
            if (k < 0) { k = 0; return true; } // The first value is C(n, 0) = 1.
            // Multiplying before dividing keeps each step exact as C(n, k+1) = C(n, k)(n-k)/(k+1);
            // for n = 4 this yields 4, 6, 4, 1.
            currentValue *= n - k;
            k = k + 1;
            currentValue /= k;
            return true;
        }

        object IEnumerator.Current
        {
            get { return currentValue; }
        }

        public double Current
        {
            get { return currentValue; }
        }
    }
}
