using System;
using System.Collections;
using System.Collections.Generic;

using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics;

namespace Extreme.Statistics.Random
{
    /// <summary>
    /// Serves as the base class for random sequence generators.
    /// </summary>
    public abstract class RandomSequence : IEnumerator
    {
        #region Protected members

        /// <summary>
        /// Initializes a new instance of the <see cref="RandomSequence"/> class
        /// to generate sequences of a certain dimension up to a certain capacity.
        /// </summary>
        /// <param name="dimension">The vector dimension.</param>
        /// <param name="capacity">The maximum length of the sequence.</param>
        /// <param name="returnNewInstance">Determines whether to return a new
        /// array each time.</param>
        protected RandomSequence(int dimension, int capacity, bool returnNewInstance)
        {
            License.Verify();

            // Dimensions run from one to forty, the number of bases available to the Halton
            // sequence.
            if (dimension < 1 || dimension >= 41)
                throw new ArgumentException(Resources.RndDimensionOutOfRange);
            if (capacity <= 0)
                throw new ArgumentOutOfRangeException("capacity");

            m_dimension = dimension;
            m_ReturnNewArray = returnNewInstance;
            // When a shared vector is used it is created once and overwritten on each MoveNext.
            if (!m_ReturnNewArray)
                m_sequence = Vector.Create(dimension);
            m_Capacity = capacity;
        }

        /// <summary>
        /// Initializes a new <see cref="RandomSequence"/> instance based
        /// on a predefined first sequence number.
        /// </summary>
        /// <param name="sequence">The first sequence number.</param>
        /// <param name="capacity">The length of the sequence.</param>
        protected RandomSequence(DenseVector sequence, int capacity)
        {
            License.Verify();
            if (ReferenceEquals(sequence, null))
                throw new ArgumentNullException("sequence");
            if (capacity <= 0)
                throw new ArgumentOutOfRangeException("capacity");

            m_dimension = sequence.Length;
            // A predefined first vector must have at least two entries, stricter than the
            // dimension constructor.
            if (m_dimension <= 1 || m_dimension >= 41)
                throw new ArgumentException(Resources.RndDimensionOutOfRange);

            // The caller's vector is kept by reference, so later changes by the caller affect the
            // sequence.
            m_sequence = sequence;
            m_Capacity = capacity;
        }

        /// <summary>
        /// Performs initialization. Is called each time
        /// <see cref="Reset" /> is called.
        /// </summary>
        protected virtual void Initialize()
        {
        }

        /// <summary>
        /// Gets or sets the sequence.
        /// </summary>
        protected DenseVector Sequence
        {
            get
            {
                return m_sequence;
            }
            set
            {
                m_sequence = value;
            }
        }

        /// <summary>
        /// Instructs the sequence to generate the next random vector.
        /// </summary>
        protected abstract void CreateNextVector();
        #endregion

        #region Public members

        /// <summary>
        /// Restarts the random generator with the same conditions.
        /// </summary>
        public void Reset()
        {
            // Reset clears the count of returned vectors and reruns the derived setup.
            m_Count = 0;
            Initialize();
        }

        /// <summary>
        /// Advances the sequence to the next vector, which is available in the
        /// <see cref="Current"/> property.
        /// </summary>
        /// <returns>True if a vector was generated; false if the end of
        /// the sequence was reached.</returns>
        public bool MoveNext()
        {
            // Capacity bounds how many vectors are returned; raising it later allows more.
            if (m_Count >= m_Capacity)
                return false;

            ++m_Count;

            // A new vector per call lets callers keep earlier results unchanged.
            if (m_ReturnNewArray)
                m_sequence = Vector.Create(Dimension);

            CreateNextVector();
            return true;
        }

        /// <summary>
        /// Gets the dimension of the random vectors in the sequence.
        /// </summary>
        public int Dimension
        {
            get
            {
                return m_dimension;
            }
        }

        /// <summary>
        /// Gets or sets capacity of the sequence in terms of the number
        /// of vectors to be returned.
        /// </summary>
        public int Capacity
        {
            get
            {
                return m_Capacity;
            }
            set
            {
                if (value <= 0)
                    throw new ArgumentOutOfRangeException("value");
                m_Capacity = value;
            }
        }

        /// <summary>
        /// Gets or sets a value determining whether to return a new vector
        /// each time. When this is set to false, modifying a returned vector
        /// will affect the contents of the sequence.
        /// </summary>
        public bool ReturnNewInstance
        {
            get
            {
                return m_ReturnNewArray;
            }
            set
            {
                m_ReturnNewArray = value;
            }
        }

        /// <summary>
        /// Gets the current vector in the sequence.
        /// </summary>
        object IEnumerator.Current
        {
            get
            {
                return m_sequence;
            }
        }

        /// <summary>
        /// Gets the current vector in the sequence.
        /// </summary>
        public DenseVector Current
        {
            get
            {
                return m_sequence;
            }
        }
        #endregion

        #region Private members
        private int m_dimension;
        private int m_Capacity;
        private int m_Count;
        private bool m_ReturnNewArray;
        private DenseVector m_sequence;
        #endregion
    }
}
