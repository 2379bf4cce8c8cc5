#region Using directives


#endregion

namespace Extreme.Mathematics.LinearAlgebra.Providers
{
    /// <summary>
    /// This class contains managed implementations of BLAS level 3 routines.
    /// </summary>
    public sealed partial class ManagedBlasLevel3 : BlasLevel3
    {
        #region Classes and structures

        #region GemmMatrixSizes structure

        /// <summary>
        /// Six block-size caps for splitting a matrix product, one set per instance. A
        /// default-constructed value has every field zero, so these caps only take effect through
        /// the constructor.
        /// </summary>
        internal struct GemmMatrixSizes
        {
            /// <summary>
            /// Maximum block size in Level 1 cache.
            /// </summary>
            public long l1;
            /// <summary>
            /// Maximum block size in Level 2 cache.
            /// </summary>
            public long l2;
            /// <summary>
            /// Maximum block size in Level 3 cache.
            /// </summary>
            public long l3;
            /// <summary>
            /// Maximum overall size.
            /// </summary>
            public long l4;

            /// <summary>
            /// Maximum block size allowed in parallel computation.
            /// </summary>
            public long thl1;
            /// <summary>
            /// Maximum block size in the level 2 cache, adjusted
            /// for parallel computation.
            /// </summary>
            public long thl2;


            /// <summary>
            /// Creates a new structure.
            /// </summary>
            /// <param name="disableMemoryLimitations">Indicates whether cache size
            /// limitations should be disabled.</param>
            public GemmMatrixSizes(bool disableMemoryLimitations)
            {
                // long.MaxValue makes every cap larger than any block size, so no limit ever
                // applies.
                if (disableMemoryLimitations)
                {
                    l1 = long.MaxValue;
                    l2 = long.MaxValue;
                    l3 = long.MaxValue;
                    l4 = long.MaxValue;
                    thl1 = long.MaxValue;
                    thl2 = long.MaxValue;
                }
                else
                {
                    // Each cap is the cube of a side length, so the caps rise with the cache
                    // level: 125 < 216 < 343 < 512.
                    l1 = 5 * 5 * 5; // == 125
                    l2 = 6 * 6 * 6; // == 216
                    l3 = 7 * 7 * 7; // == 343
                    l4 = 8 * 8 * 8; // == 512
                    // Both parallel caps equal the L1 cap of 125 rather than following the L2 and
                    // L3 progression.
                    thl1 = 5 * 5 * 5; // == 125
                    thl2 = 5 * 5 * 5; // == 125
                }
            }
        }
        #endregion

        #endregion
    }
}
