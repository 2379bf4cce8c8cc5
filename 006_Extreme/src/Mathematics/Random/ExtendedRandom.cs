using System;

namespace Extreme.Mathematics.Random
{
    /// <summary>
    /// Implements a virtual random number generator.
    /// </summary>
    /// <remarks>
    ///   Internally it uses the random numbers produced by a .NET Framework's 
    ///   <see cref="System.Random"/> instance to produce the random numbers returned 
    ///   by any of its methods.
    /// </remarks>
    public class ExtendedRandom : System.Random
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedRandom"/> class.
        /// </summary>
        public ExtendedRandom()
            : base()
        {
            // The license is checked on every construction. Only the base generator is seeded
            // here.
            License.Verify();
        }
        /// <summary>
        /// Makes the generator forget its state, start a new sequence
        /// and rewind the sequence enumerators.
        /// </summary>
        public virtual void Restart()
        {
            // The base class cannot replay System.Random, so a restart is only available in
            // derived generators that override it.
            throw new NotSupportedException();
        }
        /// <summary>
        /// Reinitializes the generator from the seed and reinitializes all the
        /// enumerators from the seed.
        /// </summary>
        /// <param name="seed">
        /// An <see cref="Int32"/> that initializes the internal state of this
        /// generator.
        /// </param>
        public virtual void Restart(int seed)
        {
            throw new NotSupportedException();
        }
    }
}
