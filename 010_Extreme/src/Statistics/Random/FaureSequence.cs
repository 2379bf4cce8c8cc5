using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Statistics.Random
{
    /// <summary>
    /// Generates a Faure quasirandom sequence.
    /// </summary>
    public sealed class FaureSequence : RandomSequence
    {
        #region Constructors

        /// <summary>
        /// Initializes a new <see cref="FaureSequence"/> instance, copying the
        /// supplied vector to be used as the first number in the sequence.
        /// </summary>
        /// <param name="sequence">The first sequence number.</param>
        /// <param name="capacity">The length of the sequence.</param>
        public FaureSequence(DenseVector sequence, int capacity)
            : base(sequence, capacity)
        {
            Reset();
        }

        /// <summary>
        /// Initializes a new <see cref="FaureSequence"/> instance with the
        /// given dimension and capacity.
        /// </summary>
        /// <param name="dimension">The dimension of the vectors in the sequence.</param>
        /// <param name="capacity">The length of the sequence.</param>
        /// <param name="returnNewInstance">Determines whether to return a new
        /// vector each time <see cref="RandomSequence.MoveNext"/> is called.</param>
        public FaureSequence(int dimension, int capacity, bool returnNewInstance)
            : base(dimension, capacity, returnNewInstance)
        {
            Reset();
        }
        #endregion

        #region RandomSequence methods

        private int m_Base;
        private int m_Count;
        private int[,] m_MultidimArray;
        private int[] m_CoefficientsVector;
        private int m_N;
        private int m_MaxCapacityExponent;
        private int m_NumberCount;
        private int m_MaxNumbers;

        /// <summary>
        /// Performs initialization.
        /// </summary>
        protected override void Initialize()
        {
            // The base is the smallest prime not below dimension minus one, with base two reserved
            // for a single dimension.
            m_Base = Dimension == 1 ? 2 : m_Base = IntegerMath.NextPrime(Dimension - 1);
            // Starting at base to the fourth skips the first, poorly distributed points of the
            // sequence.
            m_NumberCount = m_MaxNumbers = m_Base * m_Base * m_Base * m_Base;
            m_Count = Capacity + m_MaxNumbers;

            int cv = m_Count;
            m_MaxCapacityExponent = 0;

            // Counts how many base digits are needed to index past the skipped points plus the
            // capacity.
            while (m_Base < cv)
            {
                ++m_MaxCapacityExponent;
                cv /= m_Base;
            }

            m_N = m_MaxCapacityExponent;

            m_NumberCount = m_MaxNumbers - 1;
            // Four digits, indices 0 to 3, are enough for the starting index base to the fourth
            // minus one.
            m_N = 3;

            #region Parameter computation
            m_MultidimArray = new int[m_MaxCapacityExponent + 1, m_MaxCapacityExponent + 1];

            m_MultidimArray[0, 0] = 1;
            for (int j = 1; j <= m_MaxCapacityExponent; ++j)
            {
                m_MultidimArray[j, 0] = 1;
                m_MultidimArray[j, j] = 1;
            }

            // Fills a lower triangle with binomial coefficients modulo the base, used to scramble
            // digits between dimensions.
            for (int j = 1; j <= m_MaxCapacityExponent; ++j)
                for (int i = j + 1; i <= m_MaxCapacityExponent; ++i)
                    m_MultidimArray[i, j] = (m_MultidimArray[i - 1, j] + m_MultidimArray[i - 1, j - 1]) % m_Base;
            #endregion

            m_CoefficientsVector = new int[m_MaxCapacityExponent + 1];
        }

        /// <summary>
        /// Instructs the sequence to generate the next random vector.
        /// </summary>
        protected override void CreateNextVector()
        {
            double rm1, rj;
            int nc, rest, k, i, j, total;

            rm1 = 1.0 / m_Base;
            nc = m_MaxNumbers;
            rest = m_NumberCount;
            total = m_N;

            // Splits the running index into base digits, most significant first, into the
            // coefficient array.
            for (k = total; k >= 0; --k)
            {
                nc /= m_Base;
                j = rest % nc;
                m_CoefficientsVector[k] = (rest - j) / nc;
                rest = j;
            }

            rj = m_CoefficientsVector[m_N];
            // Radical inverse of the digits gives the first coordinate, e.g. base 3 index 5
            // (digits 2,1) gives 1/3+2/9.
            for (i = m_N - 1; i >= 0; --i)
                rj = m_CoefficientsVector[i] + rm1 * rj;

            Sequence[0] = (rj *= rm1);
            for (i = 1; i < Dimension; ++i)
            {
                Sequence[i] = 0.0;

                rj = rm1;
                for (j = 0; j <= total; ++j)
                {
                    int i1 = 0;
                    for (k = j; k <= total; ++k)
                        i1 += (m_MultidimArray[k, j] * m_CoefficientsVector[k]);
                    // Each later coordinate multiplies the previous digits by the binomial matrix,
                    // so digits carry forward across dimensions.
                    m_CoefficientsVector[j] = (i1 % m_Base);

                    Sequence[i] += (m_CoefficientsVector[j] * rj);
                    rj *= rm1;
                }
            }

            ++m_NumberCount;
            // When the index reaches the next power of the base, one more digit is needed.
            if (m_NumberCount == m_MaxNumbers)
            {
                m_MaxNumbers *= m_Base;
                ++m_N;
            }
        }
        #endregion
    }
}
