using System;
using System.Collections;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics;

namespace Extreme.Statistics.Random
{
    /// <summary>
    /// Enumerates Capacity vectors of quasi-random points; derived classes fill Sequence in
    /// CreateNextVector.
    /// </summary>
    public abstract class RandomSequence : IEnumerator
    {
        private int dimension;
        private int capacity;
        private int nextN;
        private GeneralVector sequence;
        private bool returnNewInstance;

        protected abstract void CreateNextVector();

        /// <summary>
        /// Dimension must lie in 1..40. When returnNewInstance is false, one vector is allocated
        /// here and reused for every point.
        /// </summary>
        protected RandomSequence(int dimension, int capacity, bool returnNewInstance)
        {
            License.Verify();
            if (dimension < 1 || dimension >= 41)
            {
                throw new ArgumentException(Resources.GetString("rndDimensionOutOfRange"));
            }
            if (capacity <= 0)
            {
                ThrowException.ArgumentOutOfRange("capacity");
            }
            this.dimension = dimension;
            this.returnNewInstance = returnNewInstance;
            // When returnNewInstance is true, no vector exists until MoveNext runs, so Current
            // stays null before the first call.
            if (!this.returnNewInstance)
            {
                this.sequence = new GeneralVector(dimension);
            }
            this.capacity = capacity;
        }

        /// <summary>
        /// Uses the caller's vector as the shared output buffer; its length sets the dimension and
        /// must also be in 1..40.
        /// </summary>
        protected RandomSequence(GeneralVector sequence, int capacity)
        {
            License.Verify();
            if ((Vector)sequence == null)
            {
                ThrowException.ArgumentNull("sequence");
            }
            if (capacity <= 0)
            {
                ThrowException.ArgumentOutOfRange("capacity");
            }
            this.dimension = sequence.Length;
            if (this.dimension < 1 || this.dimension >= 41)
            {
                throw new ArgumentException(Resources.GetString("rndDimensionOutOfRange"));
            }
            this.sequence = sequence;
            this.capacity = capacity;
        }

        public int Dimension
        {
            get { return this.dimension; }
        }

        /// <summary>
        /// Gets or sets the maximum number of elements the series can contain.
        /// </summary>
        /// <value>A strictly positive integer value.</value>
        public int Capacity
        {
            get { return capacity; }
            set
            {
                if (value <= 0)
                {
                    ThrowException.ArgumentOutOfRange("value");
                }
                capacity = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether a new vector instance should be returned
        /// in each iteration.
        /// </summary>
        /// <value>
        /// <see langword="true"/> when a new vector instance should be returned in each iteration;
        /// otherwise, <see langword="false"/>. The
        /// default value is <see langword="false"/>.
        /// </value>
        /// <remarks>
        /// <para>
        /// By default, the <see cref="Current"/> property always returns the same vector instance.
        /// This is more efficient in most cases. If the full sequence needs to be reconstructed
        /// afterwards, however, then the <see cref="ReturnNewInstance"/> property should be set
        /// to <see langword="true"/>.
        /// </para>
        /// </remarks>
        public bool ReturnNewInstance
        {
            get { return returnNewInstance; }
            set { returnNewInstance = value; }
        }

        protected GeneralVector Sequence
        {
            get { return sequence; }
            set { sequence = value; }
        }

        /// <summary>
        /// Called by Reset after the counter is cleared, so derived state is rebuilt on every
        /// restart.
        /// </summary>
        protected virtual void Initialize()
        {
        }

        public void Reset()
        {
            nextN = 0;
            Initialize();
        }

        public bool MoveNext()
        {
            // Stops after Capacity vectors; a later increase of Capacity lets enumeration
            // continue.
            if (nextN >= capacity)
            {
                return false;
            }
            nextN++;

            // A fresh vector is allocated before CreateNextVector writes into Sequence, so points
            // handed out earlier are not overwritten.
            if (returnNewInstance)
            {
                sequence = new GeneralVector(Dimension);
            }

            CreateNextVector();

            return true;
        }

        object IEnumerator.Current
        {
            get { return sequence; }
        }

        public GeneralVector Current
        {
            get { return sequence; }
        }
    }
}
